/*
 * Handles one shield piece of an Enemy02. It slides sideways when the enemy opens or closes, and
 * it absorbs hits with a sound. On death it is detached and flung away by a Rigidbody added at
 * runtime, and Restore undoes that using the parent and local pose recorded in Start.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace Oblerio
{
    public class Enemy02Shield : MonoBehaviour, IHitHandler
    {
        private Enemy02 enemy;
        private AudioSource audio;

        private Transform original_parent;
        private Vector3 original_pos;
        private Quaternion original_rot;

        private Rigidbody rb;

        private void Start()
        {
            // Recorded once so Restore can put the piece back after Explode reparents it.
            this.original_parent = transform.parent;
            this.original_pos = transform.localPosition;
            this.original_rot = transform.localRotation;
            
            enemy = GetComponentInParent<Enemy02>();
            audio = GetComponentInParent<AudioSource>();
        }

        public bool ApplyHit(int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point,
            int amount)
        {
            SoundManager.PlayRandom(audio, enemy.ShieldHits);
            return false;
        }

        public void Open()
        {
            // Open and Close shift by the same amount in opposite directions, so they cancel out
            // only when called in pairs.
            this.transform.position += (-transform.right * enemy.OpenScale);
        }

        public void Close()
        {
            this.transform.position += (transform.right * enemy.OpenScale);
        }

        public void Explode()
        {
            if (original_parent.parent != null)
            {
                // Reparents to the grandparent, or to the scene root, keeping the world pose.
                this.transform.SetParent(this.original_parent.parent, true);
            }
            else
            {
                this.transform.parent = null;
            }

            this.rb = this.gameObject.AddComponent<Rigidbody>();
            // Integer Random.Range excludes its upper bound, so the force is 100 to 1999 along the
            // piece's left.
            this.rb.AddForce(-transform.right * (Random.Range(100, 2000)), ForceMode.Force);
            this.rb.AddTorque(Random.Range(-90, 90), Random.Range(-90, 90), Random.Range(-90, 90));
        }

        public void Restore()
        {
            Destroy(this.rb);
            this.rb = null;
            
            transform.SetParent(original_parent, true);
            transform.localPosition = original_pos;
            transform.localRotation = original_rot;
        }
    }
}
