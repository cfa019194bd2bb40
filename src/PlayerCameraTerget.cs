/*
 * Holds public Distance, Height and Offset settings; its Update does nothing.
 */
using UnityEngine;

namespace Oblerio {
    public class PlayerCameraTerget : MonoBehaviour {
        public float Distance = 1;
        public float Height = 1;
        public float Offset = 1;
        void Update () {
            
        }
    }

}
