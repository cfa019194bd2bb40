/*
 * Component type spawned as the logo canvas; its Start method is empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
    public class LogoCanvas : MonoBehaviour
    {
        void Start ()
        {
        }
    }
}
