/*
 * Holds the muzzle, light, audio and network references that every weapon reads through its
 * Manager field.
 */
using UnityEngine;
using Rewired;

namespace Oblerio
{
	public class WeaponManager : MonoBehaviour
	{
		public Transform BulletSpawnPosition;
		public Light MuzleFlashLight;
		public AudioSource AudioSource;
		public GameObject WeaponsPrefab;

		[HideInInspector]
		public NetworkObject net;

        public WeaponManager() {

        }

        /// <summary>
        /// Returns the requested count unchanged, so this manager reports empty only when asked for
        /// zero.
        /// </summary>
        public virtual int ConsumeAmmo(int count)
        {
            return count;
        }
	}
}
