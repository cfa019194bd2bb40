/*
 * Holds sync settings and the last position and Euler rotation received for a networked physics
 * box. NetworkSpawner calls SetRemoteState when it spawns an item that has this component.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
[DisallowMultipleComponent]
public class NetworkPhysicsBox : NetworkComponent
{
	public float SyncInterval = 0.1f;
	public float RemoteLerpRate = 15f;

	private bool is_moving;
	private Rigidbody rigidbody;
	private float broadcast_pos_timeout;
	private Vector3 remote_position = Vector3.zero;
	private Vector3 remote_rotation = Vector3.zero;
	private Vector3 SmoothDampVelocity = Vector3.zero;

	public void SetRemoteState( Vector3 pos, Vector3 rot )
	{
		this.remote_position = pos;
		this.remote_rotation = rot;
	}
}
}
