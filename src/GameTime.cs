/*
 * Wraps Unity's global time scale and runs a timed slow-motion effect. SlowMo only stores a delay,
 * target scale, hold time and restore rate; the single GameTime object's Update then applies them
 * using real, unscaled time. The static constructor makes sure that object exists the first time
 * any GameTime member is touched, creating a persistent one if the scene has none.
 */
using UnityEngine;

namespace Oblerio
{
    public class GameTime : MonoBehaviour
    {
        static GameTime()
        {
            instance = GameObject.FindObjectOfType<GameTime>();
            if (instance == null)
            {
                GameObject obj = new GameObject("GameTime");
                instance = obj.AddComponent<GameTime>();
                DontDestroyOnLoad(obj);
            }
        }

        /// <summary>
        /// Setting the scale also scales the physics step so physics keeps pace with game time:
        /// Scale = 0.25 gives a fixed step of 0.005 s.
        /// </summary>
        public static float Scale { get { return Time.timeScale; } set { Time.timeScale = value; Time.fixedDeltaTime=0.02f*value; } }
        public static float Delta { get { return Time.deltaTime; } }

        public static string Format(float time)
        {
            // Truncates to whole seconds, so 125.7 gives "2:05".
            return string.Format("{0}:{1:00}", (int)time / 60, (int)time % 60);
        }

        static private GameTime instance;

        static private float slowmo_delay = 0f;
        static private float slowmo_scale;
        static private float slowmo_timeout;
        static private float slowmo_restore;

        static public void SlowMo(float delay, float scale, float timeout, float restore)
        {
            slowmo_delay=delay;
            slowmo_scale=scale;
            slowmo_timeout = timeout;
            slowmo_restore = restore;
        }

        void Update()
        {
            if (slowmo_delay > 0)
            {
                slowmo_delay -= Time.unscaledDeltaTime;
                if (slowmo_delay <= 0)
                {
                    slowmo_delay = 0;
                    Scale = slowmo_scale;
                }
            }

            // The hold time counts down alongside the delay, both starting from the SlowMo call.
            // Once it runs out, the scale climbs by restore per real second and is capped at 1.
            if (slowmo_timeout > 0)
            {
                slowmo_timeout -= Time.unscaledDeltaTime;
            }
            else
            {
                if (Scale < 1)
                {
                    Scale += Time.unscaledDeltaTime * slowmo_restore;
                    if (Scale > 1f) Scale = 1f;
                }
            }
        }
    }
}
