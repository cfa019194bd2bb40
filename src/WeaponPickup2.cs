/*
 * Pickup whose shown icon follows its weapon type. Setting Type shrinks the model to zero over
 * about a tenth of a second, swaps which icon object is active, then grows the model back. Setting
 * Type again mid-change cancels the running change and starts over. Release reparents the pickup
 * under the pool manager before the base release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
    public class WeaponPickup2 : BasePickup
    {
        public Collider Collider;
        public Transform Model;
            
        public GameObject EmptySlot;
        public GameObject Handgun;
        public GameObject AssaultRifle;
        public GameObject Shotgun;
        public GameObject HeavyRifle;

        /// <summary>
        /// Filled on the first Type assignment, mapping each WeaponType to its icon object.
        /// </summary>
        Dictionary<WeaponType, GameObject> icons = new Dictionary<WeaponType, GameObject>();

        WeaponType type;
        Coroutine coroutine;
        /// <summary>
        /// Full scale recorded in Awake; both tweens start from or end at this value.
        /// </summary>
        Vector3 ModelScale;

        public WeaponType Type
        {
            get { return type; }
            set
            {
                if (icons.Count == 0)
                {
                    icons.Add(WeaponType.None,          EmptySlot);
                    icons.Add(WeaponType.Handgun,       Handgun);
                    icons.Add(WeaponType.AssaultRifle,  AssaultRifle);
                    icons.Add(WeaponType.Shootgun,      Shotgun);
                    icons.Add(WeaponType.HeavyRifle,    HeavyRifle);
                }

                // A running change is stopped before a new one starts; if it is stopped before the
                // swap, type keeps its old value.
                if (coroutine != null)
                {
                    StopCoroutine(coroutine);
                }
                coroutine = StartCoroutine(ChangeType(value));
            }
        }

        void Awake()
        {
            ModelScale = Model.localScale;
        }

        IEnumerator ChangeType(WeaponType new_type)
        {
            for (float i = 0f; i < 1f; i += Time.deltaTime * 10f)
            {
                Model.localScale = Vector3.Lerp(ModelScale, Vector3.zero, i);
                yield return null;
            }
            
            // The field still holds the previous type, None on first use, so its icon is hidden
            // before the new one is shown.
            icons[this.type].SetActive(false);
            icons[new_type].SetActive(true);
            type = new_type;
            
            for (float i = 0f; i < 1f; i += Time.deltaTime * 10f)
            {
                Model.localScale = Vector3.Lerp(Vector3.zero, ModelScale, i);
                yield return null;
            }

            // Snaps to full scale, since the loop ends with i just under 1.
            Model.localScale = ModelScale;
            coroutine = null;
        }

        public override void Release()
        {
            // push into the PoolManager transform
            // that will stay among the scene to reuse the objects
            if (PoolManager.Instance != null)
            {
                transform.SetParent(PoolManager.Instance.transform, false);
            }

            base.Release();
        }
    }
}
