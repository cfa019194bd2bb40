/*
 * A MonoBehaviour declaring only an empty Start; attaching it adds no behavior.
 */
using UnityEngine;

namespace Oblerio
{
    public class PowerupSpark : MonoBehaviour
    {
        void Start()
        {
		
        }
    }
}
