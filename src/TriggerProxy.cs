/*
 * Forwards physics contacts on this object to listeners, after an optional tag filter. A collision
 * or a trigger entry plays SoundName at this position and invokes OnTrigger. A trigger entry then
 * also raises OnEnter, while a trigger exit raises only OnExit.
 */
using UnityEngine;

namespace Oblerio
{
    public class TriggerProxy : MonoBehaviour
    {
        public string TagFilter;
        public string SoundName;

        /// <summary>
        /// OnTrigger is a plain delegate field, not an event, so assigning it with = replaces every
        /// listener already attached.
        /// </summary>
        public System.Action<TriggerProxy, GameObject> OnTrigger;
        public event System.Action<TriggerProxy, GameObject> OnEnter;
        public event System.Action<TriggerProxy, GameObject> OnExit;

        private void OnCollisionEnter(Collision collision)
        {
            // Unity still delivers physics callbacks to disabled components, so each handler
            // checks enabled itself.
            if (!enabled) return;
            // An empty or null TagFilter accepts every object.
            if (!string.IsNullOrEmpty(TagFilter))
                if (!collision.gameObject.CompareTag(TagFilter)) return;
            collided(collision.gameObject);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!enabled) return;
            if (!string.IsNullOrEmpty(TagFilter))
                if (!other.CompareTag(TagFilter)) return;
            collided(other.gameObject);
            // OnEnter fires after the sound and OnTrigger have run.
            if (OnEnter != null) OnEnter(this, other.gameObject);
        }

        private void OnTriggerExit(Collider other)
        {
            if (!enabled) return;
            if (!string.IsNullOrEmpty(TagFilter))
                if (!other.CompareTag(TagFilter)) return;
            if (OnExit != null) OnExit(this, other.gameObject);
        }

        private void collided(GameObject other)
        {
            if (!string.IsNullOrEmpty(SoundName))
            {
                SoundManager.Play(SoundName, transform.position);
            }
            if (OnTrigger != null) OnTrigger(this, other);
        }
    }
}
