/*
 * Gamepad model whose button renderers and materials are set in the Inspector. At runtime it
 * pulses one button, set to Action3 in Start, between DarkActiveColor and the active material's
 * color.
 */
using UnityEngine;

namespace Oblerio {
    public class GamepadModel : MonoBehaviour {

        [Header("Buttons")]
        public MeshRenderer Action1;
        public MeshRenderer Action2;
        public MeshRenderer Action3;
        public MeshRenderer Action4;
        public MeshRenderer DPadLeft;
        public MeshRenderer DPadRight;
        public MeshRenderer DPadUp;
        public MeshRenderer DPadDown;
        public MeshRenderer LeftBumper;
        public MeshRenderer RightBumper;
        public MeshRenderer LeftTrigger;
        public MeshRenderer RightTrigger;
        public MeshRenderer LeftStick;
        public MeshRenderer RightStick;
        public MeshRenderer SelectButton;
        public MeshRenderer StartButton;

        [Header("Materials")]
        public Material DefaultButtonMaterial;
        public Material ActiveButtonMaterial;
        public Material CompleteButtonMaterial;
        public Material ErrorButtonMaterial;
        public Color DarkActiveColor;

        private MeshRenderer blink_button;

        private void Start () {
            blink_button = Action3;
        }

        private void Update () {
            // PingPong(Time.time * 2, 1) rises from 0 to 1 in half a second and falls back over
            // the next half, so one full pulse takes a second. At 0.25 s the color is halfway
            // between the two.
            Color color = Color.Lerp(DarkActiveColor, ActiveButtonMaterial.color, Mathf.PingPong(Time.time * 2, 1f));
            blink_button.material.color = color;
        }

    }

}
