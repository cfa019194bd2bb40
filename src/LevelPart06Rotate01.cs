/*
 * Spins this object about its local Z axis at Speed degrees per second.
 */
using UnityEngine;

namespace Oblerio
{
    public class LevelPart06Rotate01 : MonoBehaviour
    {
        [SerializeField] private float Speed = 5;

        void Update()
        {
            transform.Rotate(new Vector3(0, 0, Time.deltaTime * Speed));
        }
    }
}
