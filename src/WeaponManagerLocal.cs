/*
 * Runs the local player's weapons. It builds one BaseWeapon per WeaponType from WeaponsPrefab and
 * keeps an ordered list of slots that point at those weapons. Each frame it either switches slots
 * or passes the shoot input to the current weapon. Ammo is one shared counter, and every change
 * raises OnAmmoCountChanged, which here shows or hides the camera aim object. The dot and laser
 * sight are pooled objects placed in LateUpdate from a raycast. Awake must build Weapons before
 * AddSlot or PickupWeapon run, and per-frame work waits until Start has waited two frames and set
 * ready.
 */
using InControl;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class WeaponManagerLocal : WeaponManager
    {
        public GameObject WeaponSightPrefab;
        public WeaponsCanvas WeaponsCanvas;

        [HideInInspector] public LocalPlayer player;
        /// <summary>
        /// One entry per WeaponType, filled in Awake; slots refer into it, so several slots can
        /// hold the same BaseWeapon instance.
        /// </summary>
        [HideInInspector] public Dictionary<WeaponType, BaseWeapon> Weapons;
        [HideInInspector] public WeaponSlot CurrentSlot;
        /// <summary>
        /// Index into Slots of the active slot; WeaponsCanvas reads it to colour and retarget
        /// icons, so it must stay in step with CurrentSlot.
        /// </summary>
        [HideInInspector] public int CurrentSlotIndex;
        public List<WeaponSlot> Slots = new List<WeaponSlot>();

        public PlayerInputAction ShootAction;
        public PlayerInputAction SwitchAction;

        /// <summary>
        /// Set at the end of Start; until then Update and LateUpdate do nothing and AddSlot does
        /// not flash the icons.
        /// </summary>
        bool ready;

        PoolItem DotSight;
        LineRenderer LazerSight;

        PlayerShield shield;

        /// <summary>
        /// Starts at 100; ConsumeAmmo clamps it at zero.
        /// </summary>
        int ammo_count = 100;
        public int AmmoCount { get { return ammo_count; } }

        /// <summary>
        /// Raised with the manager and a number: a negative amount for consumption, the added
        /// amount for AddAmmo, and the new total for SetAmmo.
        /// </summary>
        public event Action<WeaponManagerLocal, int> OnAmmoCountChanged;

        /// <summary>
        /// Takes up to count from the counter and returns what was actually taken. For example,
        /// with 3 left, ConsumeAmmo(5) returns 3, leaves 0 and raises -3. A count of 0 returns
        /// early without raising the event.
        /// </summary>
        public override int ConsumeAmmo(int count)
        {
            if (count == 0)
            {
                return 0;
            }
            
            int result = 0;

            if (this.ammo_count >= count)
            {
                this.ammo_count -= count;
                result = count;
            }
            else
            {
                result = this.ammo_count;
                this.ammo_count = 0;
            }

            if (this.OnAmmoCountChanged != null)
            {
                this.OnAmmoCountChanged(this, -result);
            }

            return result;
        }

        public void AddAmmo(int count)
        {
            this.ammo_count += count;
            // Every ammo gain flashes the slot icons together with the gamepad icon.
            WeaponsCanvas.ShowIcons(true);

            if (this.OnAmmoCountChanged != null)
            {
                this.OnAmmoCountChanged(this, count);
            }
        }

        /// <summary>
        /// Overwrites the counter; the event gets the new total rather than a difference, and the
        /// icons are not shown.
        /// </summary>
        public void SetAmmo(int count)
        {
            this.ammo_count = count;

            if (this.OnAmmoCountChanged != null)
            {
                this.OnAmmoCountChanged(this, count);
            }
        }

        /// <summary>
        /// An entry in the cycle of weapons; Index is its position in Slots at the time it was
        /// added.
        /// </summary>
        public class WeaponSlot
        {
            public int Index;
            public BaseWeapon Weapon;
            /// <summary>
            /// A slot counts as empty when it points at the weapon whose type is None.
            /// </summary>
            public bool IsEmpty { get { return Weapon.WeaponType == WeaponType.None; } }
        }

        void Awake()
        {
            player = GetComponent<LocalPlayer>();

            shield = GetComponent<PlayerShield>();

            // Both sights come from the pool; the dot starts hidden until UpdateWeaponSight finds
            // ammo and a far enough hit.
            DotSight = PoolManager.Pool("WeaponSight", Vector3.zero, Quaternion.identity);
            DotSight.gameObject.SetActive(false);

            LazerSight = PoolManager.Pool("LazerSight", Vector3.zero, Quaternion.identity).GetComponent<LineRenderer>();

            // Instantiate: create the weapon children under this object
            var weapons = Instantiate<GameObject>(WeaponsPrefab);
            weapons.transform.SetParent(transform, false);

            // Initialize all the children: they're indexed by weapon type
            Weapons = new Dictionary<WeaponType, BaseWeapon>();

            // Collects every BaseWeapon in the children, including those of the prefab just
            // parented. Each is wired to this manager and player and then hidden. Dictionary.Add
            // throws if two children share a WeaponType.
            var used_weapons = GetComponentsInChildren<BaseWeapon>();
            foreach (var w in used_weapons)
            {
                w.Manager = this;
                w.Player = player;
                w.gameObject.SetActive(false);

                Weapons.Add(w.WeaponType, w);
            }
        }

        /// <summary>
        /// Appends a slot for the weapon of the given type plus a matching icon, so slot and icon
        /// indices stay aligned. Weapons[type] throws if no child weapon has that type.
        /// </summary>
        public void AddSlot(WeaponType type)
        {
            var slot = new WeaponSlot();
            slot.Index = Slots.Count;
            slot.Weapon = Weapons[type];
            Slots.Add(slot);

            // The first slot becomes current at once, since CurrentSlotIndex is still 0.
            if (Slots.Count == 1)
            {
                ActivateCurrentSlot();
            }

            WeaponsCanvas.AddSlot(type);

            // Icons are flashed only after Start has finished, so slots added during setup stay
            // hidden.
            if (ready)
            {
                WeaponsCanvas.ShowIcons(false);
            }
        }

        /// <summary>
        /// A None pickup grows the list by one empty slot. Any other type replaces the weapon in
        /// the current slot, and the slot keeps its index.
        /// </summary>
        public void PickupWeapon(WeaponPickup pickup)
        {
            var type = pickup.WeaponType;

            // empty slot
            if (type == WeaponType.None)
            {
                AddSlot(WeaponType.None);
                WeaponsCanvas.ShowIcons(false);
                pickup.Pickup();

                HudLogCanvas.Write("+1 weapon slot", 2f);
            }
            else
            {
                // The old weapon is hidden before the slot is repointed, so only the current
                // slot's weapon stays active.
                CurrentSlot.Weapon.gameObject.SetActive(false); // deactivate object
                CurrentSlot.Weapon = Weapons[type]; // change object reference
                CurrentSlot.Weapon.gameObject.SetActive(true); // activate object

                // Swaps the sprite of the icon at CurrentSlotIndex.
                WeaponsCanvas.SlotTypeChanged(type);
                WeaponsCanvas.ShowIcons(false);

                // Logs the enum name of the new weapon type.
                HudLogCanvas.Write("" + type, 2f);

                pickup.Pickup();
            }
        }

        /// <summary>
        /// Looks up the shoot and switch actions, then waits two frames before fetching the
        /// NetworkObject and hooking the aim to ammo changes. ready is set last, so per-frame work
        /// starts only after all of this.
        /// </summary>
        IEnumerator Start()
        {
            ShootAction = PlayerInput.GetAction("Shoot");
            SwitchAction = PlayerInput.GetAction("SwitchWeapon");

            yield return null;
            yield return null;

            // NETWORK INITIALIZER
            {
                net = GetComponent<NetworkObject>();
            }

            // init aim
            {
                init_aim();
            }

            // ready
            ready = true;
        }

        /// <summary>
        /// Switching is checked first, then the current weapon receives the shoot action. While the
        /// shield is active, switching still works but the weapon gets no update.
        /// </summary>
        void Update()
        {
            if (ready)
            {
                // handle these events on local player only:
                if (SwitchAction.WasPressed)
                {
                    NextWeapon();
                }

                if (shield.IsActive)
                {
                    // do not allow to use weapons when shield is active
                }
                else
                {
                    CurrentSlot.Weapon.OnUpdate(ShootAction);
                }
            }
        }

        void LateUpdate()
        {
            if (ready)
            {
                UpdateWeaponSight();
            }
        }

        /// <summary>
        /// Places the dot and laser where a ray from BulletSpawnPosition toward the camera aim hits
        /// ShootLayerMask geometry within 1000 units. With no ammo both sights are hidden, and so
        /// are hits within 5 units of the aim.
        /// </summary>
        void UpdateWeaponSight()
        {
            // no weapon sight when no ammo
            if (ammo_count == 0)
            {
                if (DotSight.gameObject.activeSelf)
                {
                    DotSight.gameObject.SetActive(false);
                }

                if (LazerSight.gameObject.activeSelf)
                {
                    LazerSight.gameObject.SetActive(false);
                }

                return;
            }

            // make a ray from weapon position to camera center and throw to the scene
            RaycastHit hit;
            var dir = player.Camera.Aim.transform.position - BulletSpawnPosition.position;
            var sight_result = Physics.Raycast(BulletSpawnPosition.position, dir, out hit, 1000f, GameConfig.Data.ShootLayerMask);

            // we hit an object with the ray
            if (sight_result)
            {
                var norm_bullet = dir.normalized;
                float dist_to_camera = Vector3.Distance(hit.point, player.Camera.Aim.transform.position);
                if (dist_to_camera > 5f)
                {
                    // activate the aim model and set the position and rotation as reaction to the distance and normal
                    if (!DotSight.gameObject.activeSelf)
                    {
                        DotSight.gameObject.SetActive(true);
                    }

                    if (!LazerSight.gameObject.activeSelf)
                    {
                        LazerSight.gameObject.SetActive(true);
                    }

                    // The dot is pulled 0.05 units back along the ray so it sits in front of the
                    // hit surface, facing along the surface normal.
                    DotSight.transform.position = hit.point + norm_bullet * -0.05f;
                    DotSight.transform.rotation = Quaternion.LookRotation(hit.normal);

                    // The laser starts a third of the hit distance out from BulletSpawnPosition;
                    // for a hit 30 units away it runs from 10 units out to the hit point.
                    LazerSight.SetPosition(0, BulletSpawnPosition.position + norm_bullet * hit.distance / 3);
                    LazerSight.SetPosition(1, hit.point);
                }
                else
                {
                    // the hit point is too close to the camera, remove the aim
                    if (DotSight.gameObject.activeSelf)
                    {
                        DotSight.gameObject.SetActive(false);
                    }

                    if (LazerSight.gameObject.activeSelf)
                    {
                        LazerSight.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // if nothing hit: remove the weapon sight if it has been visible
                if (DotSight.gameObject.activeSelf)
                {
                    DotSight.gameObject.SetActive(false);
                }

                if (LazerSight.gameObject.activeSelf)
                {
                    LazerSight.gameObject.SetActive(false);
                }
            }
        }
        
        /// <summary>
        /// Hides the current weapon and advances the index with wrap-around (with 3 slots, index 2
        /// goes to 0), then activates the new slot and flashes the icons.
        /// </summary>
        void NextWeapon()
        {
            CurrentSlot.Weapon.gameObject.SetActive(false);

            CurrentSlotIndex++;
            if (CurrentSlotIndex == Slots.Count)
            {
                CurrentSlotIndex = 0;
            }

            ActivateCurrentSlot();
            WeaponsCanvas.ShowIcons(false);
        }

        void ActivateCurrentSlot()
        {
            CurrentSlot = Slots[CurrentSlotIndex];
            CurrentSlot.Weapon.gameObject.SetActive(true);
        }

        /// <summary>
        /// Resume and Stop toggle enabled, which starts or stops Update and LateUpdate.
        /// </summary>
        public void Resume()
        {
            enabled = true;
        }
        
        public void Stop()
        {
            enabled = false;
        }
        
        /// <summary>
        /// Shows both sights again on re-enable; the next LateUpdate hides them if ammo is 0 or the
        /// hit lies within 5 units of the aim.
        /// </summary>
        void OnEnable()
        {
            if (DotSight != null && ready)
            {
                DotSight.gameObject.SetActive(true);
            }

            if (LazerSight != null)
            {
                LazerSight.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Returns both pooled sight objects; the laser is released through its PoolItem component.
        /// </summary>
        void OnDestroy()
        {
            DotSight.Release();
            LazerSight.GetComponent<PoolItem>().Release();
        }

        void OnDisable()
        {
            DotSight.gameObject.SetActive(false);
            LazerSight.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Subscribes to the ammo event of the WeaponManagerLocal found in the scene, then calls
        /// the handler once with a change of 0 so the aim matches the starting ammo.
        /// </summary>
        void init_aim()
        {
            var weapons = FindObjectOfType<WeaponManagerLocal>();
            weapons.OnAmmoCountChanged += onAmmoCountChanged;
            onAmmoCountChanged(this, 0);
        }

        /// <summary>
        /// Shows the camera aim object while ammo is above 0 and hides it at 0; the change amount
        /// is ignored.
        /// </summary>
        void onAmmoCountChanged(WeaponManagerLocal shoot, int diff)
        {
            if (shoot.AmmoCount > 0 && !player.Camera.Aim.gameObject.activeSelf)
            {
                player.Camera.Aim.gameObject.SetActive(true);
            }

            if (shoot.AmmoCount == 0 && player.Camera.Aim.gameObject.activeSelf)
            {
                player.Camera.Aim.gameObject.SetActive(false);
            }
        }
    }
}
