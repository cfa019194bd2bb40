/*
 * Starts each receiver's delayed send as a coroutine on the given sender. With OnlyOnce set, every
 * call after the first does nothing.
 */
using UnityEngine;

namespace Oblerio
{
    class SignalSender
    {
        public bool OnlyOnce;
        public ReceiverItem[] Receivers;

        private bool hasFired = false;

        public void SendSignals(MonoBehaviour sender)
        {
            if (!hasFired || !OnlyOnce)
            {
                for (int i = 0; i < Receivers.Length; i++)
                {
                    // The coroutines run on sender, so they stop if the sender's object is
                    // disabled or destroyed.
                    sender.StartCoroutine(Receivers[i].SendWithDelay(sender));
                }
                hasFired = true;
            }
        }
    }
}
