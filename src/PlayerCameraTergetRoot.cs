/*
 * Moves this transform inside the player so it leads the player's motion. Each frame it reads the
 * rigidbody's velocity in body space, scales it by the camera settings' TergetRootAmplitude, and
 * eases localPosition toward that offset. It does nothing until the player has a camera with
 * settings.
 */
using UnityEngine;

namespace Oblerio {
    public class PlayerCameraTergetRoot : MonoBehaviour
    {
        LocalPlayerMove move;
        LocalPlayer player;
        
        void Start () {
            move = GetComponentInParent<LocalPlayerMove>();
            player = GetComponentInParent<LocalPlayer>();
        }
        
        void Update ()
        {
            if (player.Camera == null
                || player.Camera.Settings == null)
            {
                return;
            }
            
            // Velocity is capped at 40 and divided by 8, so the vector's length stays at most 5.
            Vector3 speed = move.Rigidbody.transform.InverseTransformDirection(Vector3.ClampMagnitude(move.Rigidbody.velocity, 40)) / 8 ;
            // Ranges from 1 when moving straight forward to 1.25 when moving backward, enlarging
            // backward offsets.
            float cos = Vector3.Angle(speed, Vector3.forward) / 180 / 4 + 1;
            Vector3 target_local = Vector3.Scale(speed, player.Camera.Settings.TergetRootAmplitude) * cos;
            
            float magnitude = target_local.sqrMagnitude / ((speed.sqrMagnitude + 0.01f) * (60 * 15)) + 0.05f ;
            
            transform.localPosition = Vector3.Lerp(transform.localPosition, target_local, Mathf.Lerp(player.Camera.Settings.TergetRootLerpRate, magnitude, 0.1f));
        }
    }
}
