/*
 * Declares an empty component with no fields or behaviour.
 */
using UnityEngine;

namespace Oblerio
{
    public class Enemy10CollisionFX : MonoBehaviour
    {
        
    }
}
