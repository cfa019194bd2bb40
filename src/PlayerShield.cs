/*
 * Energy shield shown while the Shield action is held. Hits on proxies under Model push the parent
 * body and drain energy. At zero or below, the shield breaks and stays hidden until energy refills
 * completely. Energy recharges every frame, at EnergyRestoreOn while the action is held and at
 * EnergyRestoreOff otherwise. The model color follows StateGradient by energy fraction, except
 * during a short hit flash.
 */
using UnityEngine;

namespace Oblerio {
    public class PlayerShield : MonoBehaviour {
        public GameObject Model;
        public Material ModelMaterial;
        public Gradient StateGradient;
        public Color HitColor;

        public float MaxEnergy;
        public float EnergyRestoreOn;
        public float EnergyRestoreOff;

        private float energy;
        private bool destroyed;
        private bool is_hit;
        
        private Rigidbody rigidbody;
        private PlayerInputAction shield_action;

        [HideInInspector]
        public bool IsActive { get { return Model.activeSelf; }}

        private void Start () {
            rigidbody = GetComponentInParent<Rigidbody>();
            shield_action = PlayerInput.GetAction("Shield");
            energy = MaxEnergy;
            HitHandlerProxy[] handlers = Model.GetComponentsInChildren<HitHandlerProxy>();
            foreach (HitHandlerProxy proxy in handlers) proxy.OnHit += OnHit;
        }

        private bool OnHit (int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount) {
            // The impulse is 2.5 times the hit direction, applied at the hit point.
            rigidbody.AddForceAtPosition(direction * 2.5f, point, ForceMode.Impulse);
            energy -= amount;

            if (energy <= 0f) {
                destroyed = true;
                Model.SetActive(false);
            } else {
                is_hit = true;
                ModelMaterial.color = HitColor;
                // The flash lasts 0.2 s; during it, Update leaves the color alone.
                Invoke("ResetHit", 0.2f);
            }

            return false;
        }

        private void Update () {
            if (shield_action.IsPressed) {
                Repair(EnergyRestoreOn);
                if (!destroyed && !Model.activeSelf) Model.SetActive(true);
            } else {
                Repair(EnergyRestoreOff);
                if (Model.activeSelf) Model.SetActive(false);
            }

            if (!is_hit) ModelMaterial.color = StateGradient.Evaluate(energy / MaxEnergy);
        }

        private void Repair (float value) {
            // The check comes before the addition, so energy may pass MaxEnergy by up to one
            // frame's worth.
            if (energy < MaxEnergy) energy += Time.deltaTime * value;

            // Example: MaxEnergy 100, energy at -10 after a hit and EnergyRestoreOff 20 per second
            // keep the shield broken for 5.5 s.
            if (destroyed && energy >= MaxEnergy) destroyed = false;
        }

        private void ResetHit () {
            is_hit = false;
        }

    }

}
