/*
 * Shows log messages on a UI Text, newest on top. Messages written before any LogUI has woken are
 * cached, and the cache is replayed when Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Oblerio
{
    public class LogUI : MonoBehaviour
    {
        static List<string> cache = new List<string>();
        static LogUI instance = null;
        UnityEngine.UI.Text text = null;
        void Awake()
        {
            instance = this;
            text = GetComponent<UnityEngine.UI.Text>();

            // Prepending each cached message in turn leaves the last cached message on top, which
            // matches the order live writes produce.
            foreach (string s in cache)
            {
                instance.text.text = s + "\n" + instance.text.text;
            }
            cache.Clear();
        }

        static public void Write(object obj)
        {
            if (obj!=null)
                Write(obj.ToString());
        }

        static public void Write(string msg)
        {
            // With no LogUI awake yet, the message waits in the cache.
            if (instance == null)
            {
                cache.Add(msg);
            }
            else
                instance.text.text = msg + "\n" + instance.text.text;
        }
    } 
}
