/*
 * Static wrappers forward custom events and session start and stop to the GoogleAnalyticsV4
 * instance held in GASpawner.ga, and an instance of this component reports the active scene's name
 * as a screen view on Start and after each scene load. Every call sits in a try/catch that
 * discards any exception, so while GASpawner.ga is unset these calls do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

namespace Oblerio
{
    public class Analytics : MonoBehaviour
    {
        //log api
        public static void LogEvent(string category, string action, string label, long value)
        {
            try
            {
                GASpawner.ga.LogEvent(category, action, label, value);
            }
            catch (System.Exception)
            {
                
            }
        }

        //auto
        void Start()
        {
            LogScreen ();
        }

        /// <summary>
        /// Unity calls this after a scene finishes loading, so the screen view follows scene
        /// changes.
        /// </summary>
        void OnLevelWasLoaded()
        {
            LogScreen();
        }

        void LogScreen()
        {
            try
            {
                // The name of the scene active at call time is what gets reported.
                string sceneName = SceneManager.GetActiveScene().name;
                GASpawner.ga.LogScreen(sceneName);
            }
            catch (System.Exception)
            {
                
            }
        }

        //sessions
        public static void StartSession()
        {
            try
            {
                GASpawner.ga.StartSession();
            }
            catch (System.Exception)
            {
                
            }
        }

        public static void StopSession()
        {
            try
            {
                GASpawner.ga.StopSession();
            }
            catch (System.Exception)
            {
                
            }
        }
    }
}
