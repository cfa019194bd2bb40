// Stand-in for the Google Analytics V4 plugin's component: it logs each hit it is given with
// Debug.Log and sends nothing.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public string bundleIdentifier;
    public string bundleVersion;

    public void StartSession()
    {
        Debug.Log("[GA stand-in] session start (" + bundleIdentifier + " " + bundleVersion + ")");
    }

    public void StopSession()
    {
        Debug.Log("[GA stand-in] session stop");
    }

    public void LogScreen(string title)
    {
        Debug.Log("[GA stand-in] screen " + title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("[GA stand-in] event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }
}
