/*
 * Turns this object toward a point one unit above the spawned player, at RotateSpeed degrees per
 * second. Until PlayerBodySpawn reports the player, Update does nothing.
 */
using UnityEngine;

namespace Oblerio {
    public class TargetToPlayer : MonoBehaviour {
        public float RotateSpeed;

        private Player player;

        private void Start () {
            FindObjectOfType<PlayerBodySpawn>().OnSpawn(OnPlayerSpawn);
        }

        private void OnPlayerSpawn (Player player) {
            this.player = player;
        }

        private void Update () {
            if (player == null) return;
            Vector3 position = transform.position;
            Vector3 target = player.transform.position + Vector3.up;
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(target - position), RotateSpeed * Time.deltaTime);
        }

    }

}
