/*
 * Starts an analytics session one frame after the first of these components starts; the static
 * flag stops later instances, including those in later scenes, from starting another.
 */
using UnityEngine;
using System.Collections;

namespace Oblerio
{
    public class LogSessionStart : MonoBehaviour
    {
        static bool complete = false;

        IEnumerator Start()
        {
            yield return null;
            if (!complete) {
                Analytics.StartSession();
                complete = true;
            }
        }
    }
}
