/*
 * Nudges the object's local position against the device's user acceleration, flipping x and y,
 * then eases it back toward zero.
 */
using UnityEngine;

namespace Oblerio
{
    public class GyroShift : MonoBehaviour
    {
        void Update()
        {
            Vector3 variance = new Vector3(-Input.gyro.userAcceleration.x, -Input.gyro.userAcceleration.y, Input.gyro.userAcceleration.z);
            transform.localPosition += variance * Time.unscaledDeltaTime * 10f;
            // Pulls the object back by about 3% of its offset per frame at 60 fps. The pull uses
            // unscaled time, so slow-motion does not change it.
            transform.localPosition = Vector3.Lerp(transform.localPosition, Vector3.zero, Time.unscaledDeltaTime * 2);
        }
    }
}
