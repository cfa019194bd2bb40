/*
 * Instantiates Prefab, with no parent, as soon as this component wakes.
 */
using UnityEngine;

namespace Oblerio
{
    public class PauseMenuSpawn : MonoBehaviour
    {
        public GameObject Prefab;

        void Awake ()
        {
            Instantiate(Prefab);
        }
    }
}
