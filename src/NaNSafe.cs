/*
 * Replaces each NaN component of a vector or quaternion with the matching component of a fallback
 * value, and leaves every other component unchanged. With the default fallback, (NaN, 2) becomes
 * (0, 2).
 */
using UnityEngine;

namespace Oblerio
{
    public class NaNSafe
    {
        static public Vector2 Vector2(Vector2 vector, Vector2 prevVector = new Vector2())
        {
            vector.x = double.IsNaN(vector.x) ? prevVector.x : vector.x;
            vector.y = double.IsNaN(vector.y) ? prevVector.y : vector.y;

            return vector;
        }
        static public Vector3 Vector3(Vector3 vector, Vector3 prevVector = new Vector3())
        {
            vector.x = double.IsNaN(vector.x) ? prevVector.x : vector.x;
            vector.y = double.IsNaN(vector.y) ? prevVector.y : vector.y;
            vector.z = double.IsNaN(vector.z) ? prevVector.z : vector.z;

            return vector;
        }
        /// <summary>
        /// The default fallback is the all-zero struct, not the identity rotation. A NaN w
        /// therefore becomes 0 unless the caller passes a previous rotation.
        /// </summary>
        static public Quaternion Quaternion(Quaternion quaternion, Quaternion prevQuaternion = new Quaternion())
        {
            quaternion.x = double.IsNaN(quaternion.x) ? prevQuaternion.x : quaternion.x;
            quaternion.y = double.IsNaN(quaternion.y) ? prevQuaternion.y : quaternion.y;
            quaternion.z = double.IsNaN(quaternion.z) ? prevQuaternion.z : quaternion.z;
            quaternion.w = double.IsNaN(quaternion.w) ? prevQuaternion.w : quaternion.w;

            return quaternion;
        }
    }
}
