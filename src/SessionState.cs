/*
 * Holds one static SimpleJSON object that any code can read and write for the app's lifetime.
 */
using UnityEngine;
using SimpleJSON;

namespace Oblerio
{
    public class SessionState
    {
        static public JSONClass Data = new JSONClass();
    }
}
