/*
 * Scrolls a material's main texture offset by Speed units per second, in the editor as well, and
 * uses the renderer's own material when none is assigned.
 */
using UnityEngine;

namespace Oblerio
{
	[ExecuteInEditMode()]
	public class OffsetTexture : MonoBehaviour
	{
		public Vector2 Speed;
		public Material Material;

		void Start()
		{
			if (Material == null)
				Material = GetComponent<Renderer>().material;
		}

		void Update()
		{
			Vector2 v = Material.mainTextureOffset;
			v.x += Speed.x * Time.deltaTime;
			v.y += Speed.y * Time.deltaTime;
			Material.mainTextureOffset = v;
		}
	}
}
