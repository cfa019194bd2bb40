/*
 * Resets any BasePickup that enters this object's collider. Physical collisions and trigger
 * entries both go through the shared collided method, and objects without a BasePickup are
 * ignored.
 */
using UnityEngine;

namespace Oblerio
{
    public class BoundingArea : MonoBehaviour
    {
        void OnCollisionEnter(Collision collision)
        {
            collided(collision.gameObject);
        }

        void OnTriggerEnter(Collider other)
        {
            collided(other.gameObject);
        }

        void collided (GameObject other)
        {
            var bp = other.GetComponent<BasePickup>();

            if (bp != null)
            {
                bp.Reset();
            }
        }
    }
}
