/*
 * One receiver of a SignalSender: Delay seconds after the send starts, Receiver gets the OnSignal
 * message (as ExplodeExit_3 handles it), with the sender as the message's value.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Oblerio
{
    [Serializable]
    public class ReceiverItem
    {
        public GameObject Receiver;
        public float Delay;

        public IEnumerator SendWithDelay(MonoBehaviour sender)
        {
            if (Delay > 0)
                yield return new WaitForSeconds(Delay);
            Receiver.SendMessage("OnSignal", sender);
        }
    }
}
