/*
 * Shows one HUD icon per weapon slot, in the same order as WeaponManagerLocal.Slots, so icon index
 * and slot index match. ShowIcons colours the current slot with ActiveColor and the rest with
 * InactiveColor, and can also show the gamepad icon. Everything hides again after ShowTimeout, and
 * calling ShowIcons again restarts that timeout.
 */
using UnityEngine;
using UnityEngine.UI;
using InControl;

using System.Collections;
using System.Collections.Generic;

namespace Oblerio
{
    public class WeaponsCanvas : MonoBehaviour
    {
        public Color ActiveColor;
        public Color InactiveColor;

        public float ShowTimeout = 1f;
        /// <summary>
        /// Built once in Awake from ShowTimeout, so later changes to ShowTimeout have no effect.
        /// </summary>
        WaitForSeconds show_wait;
        Coroutine show_coroutine;

        public WeaponManagerLocal Weapons;

        public GameObject GamepadIcon;
        public Transform IconsRoot;
        List<Image> slot_icons = new List<Image>();

        [Header("Icon Prefabs")]
        public GameObject EmptySlotIconPrefab;
        public GameObject HandgunIconPrefab;
        public GameObject AssaultRifleIconPrefab;
        public GameObject ShootgunIconPrefab;
        public GameObject HeavyRifleIconPrefab;

        Dictionary<WeaponType, GameObject> IconPrefabs;

        void Awake()
        {
            // Runs before any slot exists, so at this point it only hides the gamepad icon.
            HideIcons();
            show_wait = new WaitForSeconds(ShowTimeout);
            
            IconPrefabs = new Dictionary<WeaponType, GameObject>() {
                { WeaponType.None,          EmptySlotIconPrefab },
                { WeaponType.Handgun,       HandgunIconPrefab },
                { WeaponType.AssaultRifle,  AssaultRifleIconPrefab },
                { WeaponType.Shootgun,      ShootgunIconPrefab },
                { WeaponType.HeavyRifle,    HeavyRifleIconPrefab },
            };
        }

        public void AddSlot(WeaponType type)
        {
            // New icons start disabled and appear on the next ShowIcons.
            var prefab = IconPrefabs[type];
            var instance = Instantiate<GameObject>(prefab);
            var img = instance.GetComponent<Image>();
            img.enabled = false;

            instance.transform.SetParent(IconsRoot, false);

            slot_icons.Add(img);
        }

        public void SlotTypeChanged(WeaponType type)
        {
            // Takes the sprite from the prefab for the new type and puts it on the icon of the
            // current slot.
            var icon = IconPrefabs[type].GetComponent<Image>().sprite;
            var current_slot_img = slot_icons[Weapons.CurrentSlotIndex];

            current_slot_img.sprite = icon;
        }

        public void ShowIcons(bool show_gamepad)
        {
            // Stopping the previous run restarts the hide timer. For example, two calls 0.5
            // seconds apart with a 1 second timeout hide the icons 1.5 seconds after the first
            // call.
            if (show_coroutine != null)
            {
                StopCoroutine(show_coroutine);
            }
            show_coroutine = StartCoroutine(show_icons(show_gamepad));
        }

        IEnumerator show_icons(bool show_gamepad)
        {
            for (int i = 0; i < slot_icons.Count; ++i)
            {
                var img = slot_icons[i];
                img.color = i == Weapons.CurrentSlotIndex ? ActiveColor : InactiveColor;
                img.enabled = true;
            }

            if (show_gamepad)
            {
                GamepadIcon.SetActive(true);
            }
            
            yield return show_wait;
            HideIcons();
        }

        public void HideIcons()
        {
            foreach (var icon in slot_icons)
            {
                icon.enabled = false;
            }
            GamepadIcon.SetActive(false);
        }
    }
}
