/*
 * Base for components that register converters with the ResetScene on the same GameObject.
 */
using UnityEngine;

namespace Oblerio
{
    public abstract class VersionConverter : MonoBehaviour
    {
        protected void AddConverter (string from, string to, System.Action func)
        {
            var rs = GetComponent<ResetScene>();
            rs.AddConverter(from, to, func);
        }

    }
}
