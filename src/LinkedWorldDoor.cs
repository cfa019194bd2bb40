/*
 * A door that leads to a named door in another room. Entering its exit trigger raises OnExit with
 * this door, and the room passes that on to the session. OpenDoor enables the trigger and hides
 * the blocking door object; CloseDoor does the reverse.
 */
using System;
using UnityEngine;

namespace Oblerio
{
    public class LinkedWorldDoor : MonoBehaviour
    {
        private LinkedWorldGameSession session;

        public TriggerProxy ExitTrigger;

        public Transform EnterPoint;
        public Transform Door;

        public LinkedWorldDoorTarget Target;

        /// <summary>
        /// Rooms key their door map by this name, so names must be unique within a room and must
        /// match the Target.Door values used by other rooms.
        /// </summary>
        public string Name => gameObject.name;
        
        [System.Serializable]
        public class LinkedWorldDoorTarget
        {
            public string Room;
            public string Door;
        }
        
        public event Action<LinkedWorldDoor> OnExit; 
        
        private void Awake()
        {
            session = FindObjectOfType<LinkedWorldGameSession>();
            ExitTrigger.OnEnter += ExitTrigger_OnEnter;
        }

        private void ExitTrigger_OnEnter(TriggerProxy trigger, GameObject player_go)
        {
            if (OnExit != null)
            {
                OnExit(this);
            }
        }

        public void OpenDoor()
        {
            ExitTrigger.enabled = true;
            Door.gameObject.SetActive(false);
        }

        public void CloseDoor()
        {
            ExitTrigger.enabled = false;
            Door.gameObject.SetActive(true);
        }
    }
}
