/*
 * Holds the roguelike session's level number, which Start resets to 1.
 */
using UnityEngine;

namespace Oblerio
{
    public class RoguelikeGameSession : MissionGameSession
    {
        [HideInInspector]
        public int SessionLevel;

        protected virtual void Start()
        {
            SessionLevel = 1;
        }
    }
}
