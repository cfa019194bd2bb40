/*
 * Resets the world rotation to its Start value every frame, cancelling rotation inherited from a
 * parent.
 */
using UnityEngine;

namespace Oblerio
{
    public class LevelPart06Rotate02 : MonoBehaviour
    {
        private Quaternion init_rot;

        void Start ()
        {
            init_rot = transform.rotation;
        }

        void Update ()
        {
            transform.rotation = init_rot;
        }

    }
}
