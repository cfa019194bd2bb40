/*
 * Holds the inspector references for a spawn base: its life text, spawn point and model.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
    public class SpawnBase : MonoBehaviour
    {
        public Text LifeText;
        public Transform SpawnPoint;
        public GameObject Model;
    }
}
