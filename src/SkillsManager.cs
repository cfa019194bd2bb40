/*
 * Abstract base holding skill settings: double jump, dash and jump-dash cooldowns, ammo and health
 * limits, health resistance, and the delay, speed and cap for health and ammo regeneration. All
 * are hidden from the inspector and stay off or zero until a subclass or other code sets them.
 */
using UnityEngine;

namespace Oblerio
{
    public abstract class SkillsManager : MonoBehaviour
    {
        [HideInInspector]
        public bool DoubleJump = false;
        [HideInInspector]
        public float DoubleJumpCooldown = 0;

        [HideInInspector]
        public bool Dash = false;
        [HideInInspector]
        public float DashCooldown = 0;
        [HideInInspector]
        public float JumpDashCooldown = 0;


        [HideInInspector]
        public int AmmoMax = 0;


        [HideInInspector]
        public int HealthMax = 0;
        [HideInInspector]
        public float HealthResistance = 0;

        [HideInInspector]
        public bool HealthRegen = false;
        [HideInInspector]
        public float HealthRegenDelay = 0;
        [HideInInspector]
        public float HealthRegenSpeed = 0;
        [HideInInspector]
        public int HealthRegenMax = 0;

        [HideInInspector]
        public bool AmmoRegen = false;
        [HideInInspector]
        public float AmmoRegenDelay = 0;
        [HideInInspector]
        public float AmmoRegenSpeed = 0;
        [HideInInspector]
        public int AmmoRegenMax = 0;
    }
}
