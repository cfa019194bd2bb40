/*
 * Tracks health and turns hits into damage, knockback and events. Hits arrive through ApplyHit
 * directly or from ApplyHit network messages via OnPlayerHit. Each hit lowers HealthAmount without
 * going below zero, pushes the rigidbody, triggers the hit marker and raises
 * OnPlayerHealthChanged; the hit that reaches zero also raises OnPlayerDead with the source id.
 * Restore and AddHealth set health and raise only the change event.
 */
using UnityEngine;
using System;
using UnityEngine.Networking;

namespace Oblerio {
    public class PlayerHealth : NetworkComponent, IHitHandler {
        public int HealthAmount = 10;

        new Rigidbody rigidbody;
        
        public event Action<LocalPlayer, int> OnPlayerHealthChanged;
        public event Action<LocalPlayer, int> OnPlayerDead;
        
        PlayerHitMarker hit_marker;
        
        LocalPlayer player;
        
        void Start() {
            rigidbody = GetComponent<Rigidbody>();
            hit_marker = GetComponent<PlayerHitMarker>();
            player = GetComponent<LocalPlayer>();
            net.AddMessageHandler(NetworkMessageType.ApplyHit, OnPlayerHit);
        }

        public void AddHealth(int amount) {
            Restore(HealthAmount + amount);
        }

        public void Restore(int amount = 10) {
            HealthAmount = amount;

            if (OnPlayerHealthChanged != null) {
                OnPlayerHealthChanged(player, HealthAmount);
            }
        }

        public bool ApplyHit(int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int damage_amount) {
            // Once health is at zero, further hits are ignored and return false, so death is
            // reported once until health is restored.
            if (HealthAmount == 0) {
                return false;
            }

            // For example, 3 health and 5 damage gives 0 and returns true; 10 health and 4 damage
            // gives 6 and returns false.
            if (HealthAmount < damage_amount) {
                HealthAmount = 0;
            } else {
                HealthAmount -= damage_amount;
            }

            rigidbody.AddForceAtPosition(direction * 5, point, ForceMode.Impulse);
            hit_marker.Hit();

            if (OnPlayerHealthChanged != null) {
                OnPlayerHealthChanged(player, HealthAmount);
            }

            if (HealthAmount == 0) {
                Dead(source_id);
                return true;
            }

            return false;
        }

        void OnPlayerHit(PlayerInfo pi, NetworkMessageType type, NetworkReader reader) {
            // Arguments are evaluated left to right, so the message fields must arrive in this
            // order.
            var dead = ApplyHit(reader.ReadInt32(), (HitSourceType)reader.ReadInt32(), reader.ReadVector3(), reader.ReadVector3(), reader.ReadVector3(), reader.ReadInt32());
        }

        void Dead(int source_id) {
            if (OnPlayerDead != null) {
                OnPlayerDead(player, source_id);
            }
        }
    }
}
