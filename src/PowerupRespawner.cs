/*
 * A MonoBehaviour whose only member is a Start method with no body.
 */
using UnityEngine;

namespace Oblerio
{
    public class PowerupRespawner : MonoBehaviour
    {
        void Start()
        {
		
        }
    }
}
