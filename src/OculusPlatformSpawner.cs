/*
 * Spawns the OculusPlatform resource only on Gear VR. On other platforms Spawn returns null and
 * nothing is created.
 */
using UnityEngine;

namespace Oblerio
{
	public class OculusPlatformSpawner : StaticResourceSpawner<OculusPlatform>
	{
		protected override OculusPlatform Spawn()
		{
			Debug.Log("OculusPlatformSpawner - " + PlatformInfo.IsGearVR);
			if (PlatformInfo.IsGearVR)
			{
				Resource = "OculusPlatform";
				return base.Spawn();
			}
			return null;
		}
	}
}
