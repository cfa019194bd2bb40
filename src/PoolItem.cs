/*
 * Base for pooled objects that tracks whether each one is in use and shows or hides its
 * GameObject. Activate shows it, runs ActivateFirstTime only once per object and fires OnActivate.
 * Release fires OnRelease, cancels any timer set by AutoRelease and hides the object.
 */
using UnityEngine;
using System;

namespace Oblerio
{
    public class PoolItem : MonoBehaviour
    {
        public event Action<PoolItem> OnActivate;
        public event Action<PoolItem> OnRelease;

        private bool is_active = false;
        private bool is_first_time = true;

        public bool IsActive
        {
            get { return is_active; }
        }

        public void SetTransform(Vector3 pos, Quaternion rot)
        {
            transform.position = pos;
            transform.rotation = rot;
        }

        public void AutoRelease(float delay)
        {
            // Invokes Release by name after delay seconds, so the string must match the method
            // name.
            Invoke("Release", delay);
        }

        public virtual void Activate()
        {
            is_active = true;
            gameObject.SetActive(true);
            if (is_first_time)
            {
                is_first_time = false;
                ActivateFirstTime();
            }
            if (OnActivate != null)
            {
                OnActivate(this);
                // Handlers are cleared after firing, so subscribers must resubscribe for each
                // activation.
                OnActivate = null;
            }
        }

        public void Activate(Vector3 pos, Quaternion rot)
        {
            SetTransform(pos, rot);
            Activate();
        }

        protected virtual void ActivateFirstTime()
        {
        }

        public virtual void Release()
        {
            try
            {
                if (OnRelease != null)
                {
                    OnRelease(this);
                    OnRelease = null;
                }
                // Cancelling here means a pending AutoRelease cannot fire again after an early
                // manual release.
                CancelInvoke("Release");
                is_active = false;
                gameObject.SetActive(false);
            }
            catch (Exception)
            {
            }
        }
    }
}
