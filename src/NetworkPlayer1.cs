/*
 * Networked test player for UNET. The local player turns axis and mouse input into commands that
 * run on the server. The server moves the transform and records server_pos, which is synced back,
 * and every client eases its copy toward that position. Each physics step the local player also
 * sends an aim ray, and the server moves the object named "Sphere" to where that ray hits. A mouse
 * click sends a shot ray; if it hits an INetworkHit, the server calls CmdHit on it.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Oblerio
{
    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkPlayer1 : NetworkBehaviour
    {
        [SerializeField]
        float LerpRate;
        [SerializeField]
        float MoveSpeed;

        [SyncVar]
        private Vector3 server_pos;
        [SyncVar]
        private Quaternion server_rot;

        private string net_id;

        void Start()
        {
            // netId is assigned when the object is spawned, so the name tags each copy with its
            // network identity.
            net_id = GetComponent<NetworkIdentity>().netId.ToString();

            if (isLocalPlayer)
            {
                gameObject.name = "LocalPlayer (" + net_id + ")";
            }
            else
            {
                gameObject.name = "RemotePlayer (" + net_id + ")";
            }
        }

        void Update()
        {
            // Only the owning client reads input, so each player is driven by one client.
            if (isLocalPlayer)
            {
                process_move();
                process_shoot();
            }

            // Transform
            if (isClient)
            {
                UpdateTransform();
            }
        }

        void FixedUpdate()
        {
            if (isLocalPlayer)
            {
                // Runs every physics step, so the rate of these commands follows the fixed step
                // that GameTime.Scale changes. The ray comes from this client's main camera and
                // the mouse position.
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                CmdRaycast(ray.origin, ray.direction);
            }
        }

        void process_move()
        {
            Vector2 input = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
            if (input.magnitude > 0)
            {
                CmdMove(input);
            }
        }

        void process_shoot()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                CmdShoot(ray.origin, ray.direction);
            }
        }

        [Command]
        private void CmdRaycast(Vector3 origin, Vector3 direction)
        {
            RaycastHit hit;
            if (Physics.Raycast(origin, direction, out hit))
            {
                Debug.DrawLine(origin, hit.point, Color.green);
                // Moves the first active object named "Sphere" to the hit point on the server.
                GameObject.Find("Sphere").transform.position = hit.point;
            }
        }

        [Command]
        private void CmdMove(Vector2 input)
        {
            // Input arrives from the client, so NaN axes are zeroed and each axis is clamped to
            // [-1, 1]. For example, (NaN, 3) becomes (0, 1).
            input = NaNSafe.Vector2(input);
            input.x = Mathf.Clamp(input.x, -1f, 1f);
            input.y = Mathf.Clamp(input.y, -1f, 1f);
            // The step uses the server's frame time, so each command moves the player by up to
            // MoveSpeed times that frame's delta on the x/z plane.
            transform.position += new Vector3(input.x * MoveSpeed * Time.deltaTime, 0, input.y * MoveSpeed * Time.deltaTime);
            // Assigning the SyncVar on the server sends the new position to all clients.
            server_pos = transform.position;
        }

        [Command]
        private void CmdShoot(Vector3 origin, Vector3 direction)
        {
            RaycastHit hit;
            if (Physics.Raycast(origin, direction, out hit))
            {
                var hitInterface = hit.collider.GetComponent<INetworkHit>();
                // Logs on the server whenever the ray hits any collider, not only INetworkHit
                // targets.
                LogUI.Write("CmdShoot (has hit)");
                if (hitInterface!=null) 
                    hitInterface.CmdHit(origin, direction, hit.point, 1f);
            }
        }

        [Client]
        private void UpdateTransform()
        {
            // Moves a fraction of the remaining gap each frame; with LerpRate 10 at 60 fps, about
            // a sixth.
            transform.position = Vector3.Lerp(transform.position, server_pos, Time.deltaTime * LerpRate);
        }
    }
}
