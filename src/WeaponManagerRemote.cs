/*
 * Sets up a remote player's weapons. It instantiates WeaponsPrefab under this object, keys each
 * BaseWeapon by its GameObject name, and has each one listen for remote events on this object's
 * NetworkObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    public class WeaponManagerRemote : WeaponManager
    {
        public Dictionary<string, BaseWeapon> Weapons;

        void Awake()
        {
            // NETWORK INITIALIZER
            {
                // net must be fetched before the loop, since every weapon subscribes to it.
                net = GetComponent<NetworkObject>();
            }
            
            // Instantiate: create the weapon children under this object
            var weapons = Instantiate<GameObject>(WeaponsPrefab);
            weapons.transform.SetParent(transform, false);

            // Initialize all the children: they're indexed by object name
            Weapons = new Dictionary<string, BaseWeapon>();

            var used_weapons = GetComponentsInChildren<BaseWeapon>();
            foreach (var w in used_weapons)
            {
                w.Manager = this;
                w.ListenRemoteEvents(net);

                // Add throws on duplicate child names.
                Weapons.Add(w.gameObject.name, w);
            }
        }
    }

}
