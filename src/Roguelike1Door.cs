/*
 * A level door that reports a player walking through its exit trigger; opening hides the door
 * object and enables the trigger, and closing reverses both.
 */
using System;
using UnityEngine;

namespace Oblerio
{
    public class Roguelike1Door : MonoBehaviour
    {
        public enum DoorDirection
        {
            Front,
            Back,
            Left,
            Right
        }

        private Roguelike1GameSession session;

        public TriggerProxy ExitTrigger;
        public Transform EnterPoint;
        public Transform Door;
        public DoorDirection Direction;

        public event Action<Roguelike1Door> OnExit;

        void Awake()
        {
            session = FindObjectOfType<Roguelike1GameSession>();

            ExitTrigger.OnEnter += ExitTrigger_OnEnter;
        }

        private void ExitTrigger_OnEnter(TriggerProxy trigger, GameObject player_go)
        {
            // The door passes itself, so one listener on several doors can tell which was used;
            // the object that entered is ignored.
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
