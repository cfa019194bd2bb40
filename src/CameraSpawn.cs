/*
 * Chooses the player camera prefab that fits the current device and spawns it at the spawner's
 * position and rotation, under the spawner's parent. It then hands the camera to the PrefabSpawner
 * base through Spawned. On GearVR platforms the choice is always GearCamera; otherwise the
 * CameraType in GameConfig decides, with Auto resolved at runtime. Other objects subscribe through
 * the static OnCameraSpawn, which forwards their callback to the CameraSpawn found in the scene.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.VR;
using Rewired;
using System;

namespace Oblerio {
	// Вспомогательная функция, чтобы объекты со сцены могли знать, какую игровую камеру
	// (их на сцене может быть несколько - например, SinglPlayerCamera или CardboardCamera) использовать
	public class CameraSpawn : PrefabSpawner<PlayerCamera> {
		
		// Можно указать тип создаваемой камеры, если не указан - определяется автоматически
		public enum CameraType {
			Auto,
			Standart,
			Mobile,
			Rift,
			Cardboard,
			GearVR
		}

		void Start() {
			GameObject cameraPrefab = null;
			// The spawner's own Camera component is removed so that only the spawned camera is
			// left on this object to render.
			Destroy(GetComponent<Camera>());
			
			// Определяем тип - какая камера в режиме CameraType.Auto
			if (PlatformInfo.IsGearVR) {
				cameraPrefab = (GameObject)Resources.Load("GearCamera");
			}
			else {
				CameraType type = GameConfig.Data.CameraType;
				// Auto never resolves to Standart, Mobile or Rift: a present VR device maps to
				// GearVR, and anything else maps to Cardboard.
				if (type == CameraType.Auto) {
					// Определяем - если есть подключенный вар-шлем с помощью VRDevice
					if (VRDevice.isPresent) {
						type = CameraType.GearVR;
					}
					else {
						type = CameraType.Cardboard;
					}
				}

				switch (type) {
					case CameraType.Standart:
						cameraPrefab = (GameObject)Resources.Load("StandardCamera");
						break;
					case CameraType.Mobile:
						cameraPrefab = (GameObject)Resources.Load("MobileCamera");
						break;
					case CameraType.Rift:
						cameraPrefab = (GameObject)Resources.Load("RiftCamera");
						break;
					case CameraType.GearVR:
						cameraPrefab = (GameObject)Resources.Load("GearCamera");
						break;
					case CameraType.Cardboard:
						cameraPrefab = (GameObject)Resources.Load("CardboardCamera");
						// The Cardboard camera is paired with a Cardboard manager object, which is
						// created only when none exists, so repeated spawns don't add a second
						// one.
						if (FindObjectOfType<Cardboard>() == null) {
							Instantiate(Resources.Load("CardboardCameraManager"));
						}
						break;
				}
			}

			// Создаем нужную камеру, без привязки к родителю - чтобы избежать возможного растяжения камеры
			GameObject cameraObj = Instantiate(cameraPrefab, transform.position, transform.rotation);
			
			// Меняем родителя созданного объекта на родителя спавнера
			if (transform.parent != null) {
				// SetParent keeps world position and rotation by default, so the camera stays at
				// the pose it was instantiated with.
				cameraObj.transform.SetParent(transform.parent);
			}
			
			// Присоединится к спавнеру
			PlayerCamera camera = cameraObj.GetComponent<PlayerCamera> ();
			// If the prefab has no PlayerCamera component, camera is null and null is what gets
			// passed to Spawned.
			Spawned (camera);
		}

		// Добавляем свой делегат для присоединения -- если спавнер найден, передаем ему - если нет - ошибка
		public static void OnCameraSpawn(Action<PlayerCamera> callback) {
			// Only the first CameraSpawn found is used, so with several spawners in the scene the
			// others never receive callbacks from here.
			CameraSpawn cameraSpawn = FindObjectOfType<CameraSpawn> ();
			if (cameraSpawn != null) {
				cameraSpawn.OnSpawn (callback);
			} else {
				Debug.LogError ("OnCameraSpawn: CameraSpawn object not found");
			}
		}
	}
}
