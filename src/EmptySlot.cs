/*
 * Fills an unarmed slot: a fresh press plays the empty sound and, when networked, sends a
 * payload-free ShootEmptySlot message, which remote copies answer with the same sound.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

namespace Oblerio
{
	public class EmptySlot : BaseWeapon
	{
		public EmptySlot() {

		}
        
		public override void OnUpdate(PlayerInputAction shoot_action)
		{
			// Reacts only to the press itself, with no fire-rate limit, and never starts Shoot.
			if (shoot_action.WasPressed)
			{
				this.PlaySound(this.EmptySounds);
			
				if (this.Manager.net != null)
				{
					NetworkWriter writer = Manager.net.InitWriter(NetworkMessageType.ShootEmptySlot);
					this.Manager.net.SendUnReliable(writer);
				}
			}
		}

		protected override IEnumerator Shoot(Vector3 from_pos, Vector3 to_pos)
		{
			yield return false;
		}

        // --- Net messages ---

		public override void ListenRemoteEvents(NetworkObject net)
		{
			net.AddMessageHandler(NetworkMessageType.ShootEmptySlot, this.OnRemoteEmpty);
		}

		private void OnRemoteEmpty(PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
		{
			this.PlaySound(this.EmptySounds);
		}
	}
}
