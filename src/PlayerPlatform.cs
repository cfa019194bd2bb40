/*
 * Logs the collider's name on Link and Unlink; Link also compares the collider's parent with this
 * transform.
 */
using UnityEngine;

namespace Oblerio
{
    public class PlayerPlatform : MonoBehaviour
    {
        public void Link(Collider collider)
        {
            Debug.Log("Link: " + collider.gameObject.name);
            if (collider.transform.parent != transform)
            {
            }
        }

        public void Unlink(Collider collider)
        {
            Debug.Log("Unlink: " + collider.gameObject.name);
        }
    }
}
