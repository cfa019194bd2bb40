/*
 * Plays a random footstep clip while the player is grounded, at most once per StepsMinInterval.
 */
using UnityEngine;

namespace Oblerio {
    public class PlayerFootsteps : MonoBehaviour {
        public AudioClip[] Sounds;
        public AudioSource AudioSource;
        public float StepsMinInterval = 0.1f;

        private PlayerMove move;
        private float prev_time;

        private void Start () {
            move = GetComponentInParent<PlayerMove>();
        }

        private void FootStep () {
            if (Time.time - prev_time < StepsMinInterval) return;
            // The time is stored before the grounded check, so a call while airborne still starts
            // the interval. With 0.1, calls at 1.00 and 1.05 s produce one sound at most.
            prev_time = Time.time;

            if (!move.IsGrounded) return;
            // The upper bound is exclusive, so every clip can be chosen.
            int index = Random.Range(0, Sounds.Length);
            if (AudioSource.isPlaying) AudioSource.Stop();
            AudioSource.PlayOneShot(Sounds[index]);
        }

    }

}
