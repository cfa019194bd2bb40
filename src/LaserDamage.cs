/*
 * Damages the player on contact. Trigger entry and solid-collision entry both ignore anything not
 * tagged Player and pass the hit to that object's PlayerHealth. The hit is typed as an environment
 * laser, uses this component's instance ID as its source and deals DamageAmount.
 */
using UnityEngine;

namespace Oblerio
{
    public class LaserDamage : MonoBehaviour
    {
        public int DamageAmount = 999;
        
        private void OnTriggerEnter(Collider other)
        {
            if (!other.CompareTag("Player")) return;
            ApplyDamage(other.gameObject);
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (!collision.collider.CompareTag("Player")) return;
            ApplyDamage(collision.collider.gameObject);
        }

        private void ApplyDamage(GameObject other)
        {
            PlayerHealth ph = other.GetComponent<PlayerHealth>();
            ph.ApplyHit(GetInstanceID(), HitSourceType.EnvironmentLaser, transform.position, Vector3.zero, transform.position, DamageAmount);
        }
    }
}
