/*
 * Counts enemy kills that follow one another within one second, listening for "enemy.death" on the
 * EventBus while enabled. From the second kill on, a "COMBO xN" label is placed above the victim,
 * coloured and enlarged by the count, and it drifts upward for three seconds before it is cleared
 * and logged to analytics. From the third kill on, game time slows to 1/N and holds there for one
 * real second, then climbs back to 1 at half a unit per real second.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
    public class KillComboCounter : MonoBehaviour
    {
        public Canvas Canvas;
        public Text Text;
        public Color[] Colors;

        private float GameTimeScale = 1f;
        private float timer = 0f;
        private int count = 0;
        private float canvas_timer = 0f;
        private float slowmo_timer = 0f;
        private Vector3 canvas_scale;
        private Player player;

        void Awake()
        {
            Text.text = string.Empty;
            canvas_scale = Canvas.transform.localScale;
            // Needs a PlayerBodySpawn in the scene; player is set only through its spawn callback,
            // and OnEnemyDeath uses it to turn the label.
            FindObjectOfType<PlayerBodySpawn>()
                .OnSpawn(OnPlayerBodySpawned);
        }

        void OnPlayerBodySpawned(Player player){
            this.player = player;
        }

        void OnEnable()
        {
            EventBus.Subscribe("enemy.death", OnEnemyDeath);
        }

        void OnDisable()
        {
            EventBus.UnSubscribe("enemy.death", OnEnemyDeath);
        }

        void OnEnemyDeath(object obj)
        {
            // The payload is treated as an Enemy, and only enemies flagged UseInCombo are counted.
            if (!(obj as Enemy).UseInCombo)
                return;

            // Each counted kill restarts the one-second window; when it runs out, Update sets
            // count back to zero.
            timer = 1;
            count++;
            if (count > 1)
            {
                //count
                if (canvas_timer == 0)
                {
                    // The label moves only while no label is showing, so during a streak it stays
                    // at the spot of its first kill and keeps rising.
                    Canvas.transform.position = (obj as Component).transform.position + Vector3.up * 3;
                    // Points the canvas's forward axis along the line from the player to the
                    // label.
                    Canvas.transform.rotation = Quaternion.LookRotation(Canvas.transform.position - player.transform.position, Vector3.up);
                }
                Text.text = "COMBO x" + count;
                // Colour indexes start at count-2: x2 uses Colors[0], x5 uses Colors[3], and x6 or
                // more all use Colors[4], so Colors needs at least five entries.
                Text.color = (count - 2) < 4 ? Colors[count - 2] : Colors[4];
                // Each axis grows by (count-1)/1000 over the saved original scale; for example x3
                // adds 0.002.
                Canvas.transform.localScale = canvas_scale + Vector3.one * (count - 1) / 1000;
                canvas_timer = 3;

                //time scale
                if (count > 2)
                {
                    // Example: a x4 combo sets the time scale to 0.25.
                    GameTime.Scale = GameTimeScale = 1f / count;
                    slowmo_timer = 1;
                }
            }
        }

        void Update()
        {
            //reset combo timer
            if (timer > 0f)
            {
                timer -= Time.deltaTime;
                if (timer <= 0f)
                {
                    timer = 0;
                    count = 0;
                }
            }

            //text fly
            if (canvas_timer > 0)
            {
                canvas_timer -= Time.deltaTime;
                Canvas.transform.position += Vector3.up * Time.deltaTime * 2;

                //text timer = 0
                if (canvas_timer <= 0)
                {
                    // Logged when the label expires, so the text reported is the last count shown.
                    AnalyticsApi.LogEvent(gameObject.name, "kill.combo", new[] { "combo", Text.text });

                    Text.text = string.Empty;
                    canvas_timer = 0;
                }
            }

            //time scale
            if (slowmo_timer > 0)
            {
                // Unscaled time keeps the slow-motion hold at one real second however far the game
                // is slowed.
                slowmo_timer -= Time.unscaledDeltaTime;
            }
            else if (GameTimeScale < 1f)
            {
                // Climbs 0.5 per real second, so from 0.25 it takes 1.5 seconds to reach 1, where
                // it is clamped.
                GameTime.Scale = GameTimeScale += Time.unscaledDeltaTime / 2;
                if (GameTimeScale > 1f)
                {
                    GameTime.Scale = GameTimeScale = 1;
                }
            }
        }
    }
}
