/*
 * Holds a body's team ID and applies a team material to its renderers, then refreshes the hit
 * marker's saved materials.
 */
using UnityEngine;

namespace Oblerio
{
	public class TeamPlayer : NetworkComponent 
	{
		public Renderer[] BodyRenders;
		[HideInInspector]
		public RoomObjectID TeamID;
		
		public void SetTeamMaterial (Material material)
		{
			foreach (var r in BodyRenders)
				r.material = material;
			
			// Needs a PlayerHitMarker on the same object.
			var marker = GetComponent<PlayerHitMarker>();
			marker.UpdateOriginalMaterials();
		}
	}
}
