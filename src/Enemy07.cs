/*
 * Turret enemy that turns RotationPivot toward the player's EnemyTarget and fires a pooled bullet
 * from it every ShootInterval seconds. Hits arrive through ApplyHit, which spawns a destruction
 * effect and calls OnDead once ApplyDamage reports true.
 */
using UnityEngine;

/*
Вращается, в сторону игрока стреляет.
*/

namespace Oblerio {
    public class Enemy07 : Enemy {
        public Transform RotationPivot;
        public float RotateSpeed = 50f;

        public float ShootInterval = 3f;
        public string BulletPrefabName;

        private float next_shoot;

        protected override void Start () {
            base.Start();
            // The first shot waits a full interval after Start.
            next_shoot = Time.time + ShootInterval;
        }

        private void Update () {
            if (player == null) return;

            Vector3 position = RotationPivot.position;
            Vector3 target = player.EnemyTarget.position;
            RotationPivot.rotation = Quaternion.RotateTowards(RotationPivot.rotation, Quaternion.LookRotation(target - position), RotateSpeed * Time.deltaTime);

            if (next_shoot <= Time.time) shoot();
        }

        private void shoot () {
            // Timing restarts from the actual shot time, so a late frame delays later shots rather
            // than making them catch up.
            next_shoot = Time.time + ShootInterval;
            // Bullets appear 1.5 units ahead of the pivot along its forward axis, aimed the same
            // way as the pivot.
            PoolItem item = PoolManager.Pool(BulletPrefabName, RotationPivot.position + RotationPivot.forward * 1.5f, RotationPivot.rotation);
        }

        public bool ApplyHit (int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount) {
            // The hit marker shows for every player shot, including shots that do not kill.
            if (source_type == HitSourceType.PlayerShoot) HitMarker.Hit();
            if (!ApplyDamage(amount)) return false;
            PoolManager.Pool("Enemy07Destroy", RotationPivot.position, Quaternion.identity);
            OnDead();
            return true;
        }

    }

}
