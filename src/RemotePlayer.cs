/*
 * Component on a remote player's body. It keeps the name label facing the local camera and
 * forwards player shots that hit this body to the network as ApplyHit messages. It also reacts to
 * network messages: on respawn it moves and reactivates the body, and on an incoming hit it
 * flashes the hit marker.
 */
using UnityEngine;
using System.Net.Sockets;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Oblerio
{
	public class RemotePlayer : Player, IHitHandler
	{
		public PlayerInfo PlayerInfo;

		public Text NameText;
		public Transform NameCanvasRoot;

		private PlayerHitMarker hit_marker;
		private Transform PlayerCameraTransform;

		private RemotePlayerMove move;

		private void Start ()
		{
			hit_marker = GetComponent<PlayerHitMarker>();
			move = GetComponent<RemotePlayerMove>();

			net.AddMessageHandler(NetworkMessageType.PlayerRespawn, OnPlayerRespawn);
			net.AddMessageHandler(NetworkMessageType.ApplyHit, OnApplyHit);
			
			// The camera may spawn later; until the callback stores its Direction transform, the
			// label is not turned.
			FindObjectOfType<CameraSpawn>().OnSpawn(OnPlayerCameraSpawn);
		}
		
		private void OnPlayerCameraSpawn (PlayerCamera cam)
		{
			PlayerCameraTransform = cam.Direction;
		}
		
		private void Update ()
		{
			if ( PlayerCameraTransform != null ) 
			{
				// The camera's up vector is used as the label's up, so the label stays aligned
				// when the camera rolls.
				NameCanvasRoot.LookAt(
					PlayerCameraTransform.position, 
					PlayerCameraTransform.rotation * Vector3.up
					);
			}
		}
		
		/// <summary>
		/// Only player shots are forwarded: source ID, type as an int, three vectors and the
		/// amount. The method returns false in every case.
		/// </summary>
		public bool ApplyHit (int source_id, HitSourceType source_type, Vector3 source, Vector3 direction, Vector3 point, int amount)
		{
			if ( source_type != HitSourceType.PlayerShoot )
				return false;

			NetworkWriter writer = net.InitWriter(NetworkMessageType.ApplyHit);
			writer.Write(source_id);
			writer.Write((int)source_type);
			writer.Write(source);
			writer.Write(direction);
			writer.Write(point);
			writer.Write(amount);
			
			net.SendReliable(writer);

			hit_marker.Hit();

			return false;
		}
		
		private void OnPlayerRespawn (PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
		{
			transform.position = reader.ReadVector3();
			// RemoteCurrent and RemotePrev are set to the new position as well, so movement starts
			// from the respawn point rather than the old one.
			move.RemoteCurrent.position = transform.position;
			move.RemotePrev.position = transform.position;
			
			gameObject.SetActive(true);
		}
		
		private void OnApplyHit (PlayerInfo pi, NetworkMessageType type, NetworkReader reader)
		{
			hit_marker.Hit();
		}
	}
}
