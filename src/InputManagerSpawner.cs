/*
 * Makes sure a PlayerInput exists: Awake reuses one already in the scene or instantiates the
 * mobile or standalone input manager from Resources, then passes it to the base through Spawned.
 */
using UnityEngine;

namespace Oblerio
{
    public class InputManagerSpawner : PrefabSpawner<PlayerInput>
    {
        /// <summary>
        /// Static, so the prefab is loaded once per run and shared by every spawner.
        /// </summary>
        private static GameObject prefab;

        void Awake()
        {
            PlayerInput input = FindObjectOfType<PlayerInput>();
            if (input == null)
            {
                input = Spawn();
            }
            Spawned(input);
        }

        PlayerInput Spawn()
        {
            if (prefab == null)
            {
                string resourceName = Application.isMobilePlatform ? "MobileInputManager" : "StandaloneInputManager";
                prefab = Resources.Load<GameObject>(resourceName);
            }
            GameObject instance = Instantiate(prefab, Vector3.zero, Quaternion.identity);
            // Keeps the prefab's name instead of the "(Clone)" suffix that Instantiate adds.
            instance.name = prefab.name;
            return instance.GetComponent<PlayerInput>();
        }
    }
}
