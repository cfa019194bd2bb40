/*
 * Pool item that plays its particle system and spawns a named sound from the pool at its own
 * position each time it is activated.
 */
using UnityEngine;

namespace Oblerio
{
    public class AutoReleaseEffectPoolItem : AutoReleasePoolItem
    {
        public ParticleSystem Particles;
        public string SoundName;

        private void Awake()
        {
            // An inspector assignment wins; otherwise the system is looked up on this object, then
            // on its children.
            if (Particles == null)
            {
                Particles = GetComponent<ParticleSystem>();
            }
            if (Particles == null)
            {
                Particles = GetComponentInChildren<ParticleSystem>();
            }
        }

        public override void Activate()
        {
            base.Activate();
            if (Particles != null)
            {
                Particles.Play();
            }
            if (!string.IsNullOrEmpty(SoundName))
            {
                PoolManager.Pool(SoundName, transform.position, Quaternion.identity);
            }
        }
    }
}
