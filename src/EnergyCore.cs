/*
 * Destructible core that breaks on one player shot and ignores every other hit source. Turning the
 * component off on the first hit makes later hits before destruction return false. It then spawns
 * an effect, raises Destroyed and destroys its own object.
 */
using UnityEngine;

namespace Oblerio {
    public class EnergyCore : MonoBehaviour, IHitHandler {

        public event System.Action<EnergyCore> Destroyed;

        public bool ApplyHit (int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount) {
            if (source_type != HitSourceType.PlayerShoot) return false;
            if (!enabled) return false;
            enabled = false;
            PoolManager.Pool("EnergyCoreDestroyFX", transform.position, transform.rotation);
            if (Destroyed != null) Destroyed(this);
            Destroy(gameObject);
            return true;
        }

    }

}
