/*
 * Loads the GAv4 resource through StaticResourceSpawner, stamps it with the app's bundle
 * identifier and the GameConfig version, and publishes it in the static ga field that Analytics
 * calls through.
 */
using UnityEngine;

namespace Oblerio
{
    public class GASpawner : StaticResourceSpawner<GoogleAnalyticsV4>
    {
        public static GoogleAnalyticsV4 ga;
        protected override GoogleAnalyticsV4 Spawn()
        {
            Resource = "GAv4";
            var result = base.Spawn();
            if(result != null)
            {
                try
                {
                    result.bundleIdentifier = Application.bundleIdentifier;
                    result.bundleVersion = GameConfig.Data.Version;
                    // ga is assigned only after both fields are set; if either assignment throws,
                    // ga keeps its previous value but the spawned object is still returned.
                    ga = result;
                }
                catch (System.Exception)
                {

                }
            }
            return result;
        }
    }
}
