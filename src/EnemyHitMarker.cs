/*
 * Flashes an enemy's renderers with a hit material for a fixed number of frames, then puts back
 * the shared materials recorded on the first enable. Hit is ignored while a flash is running.
 * OnEnable restores the originals and clears the flag, so a pooled object disabled mid-flash
 * returns unflashed.
 */
using UnityEngine;
using System.Collections;

namespace  Oblerio 
{
	public class EnemyHitMarker : MonoBehaviour {
		public Material HitMaterial;
		public Renderer[] HitRenderers;
		public int Duration = 7;

		private bool is_hit;
		/// <summary>
		/// Captured once, on the first enable, and reused on every later enable and flash.
		/// </summary>
		private Material[] OriginalMaterials;

		void OnEnable()
		{
			is_hit = false;

			if( OriginalMaterials==null )
			{
				OriginalMaterials = new Material[HitRenderers.Length];
				for(int i=0;i<HitRenderers.Length;++i)
				{
					var render = HitRenderers[i];
					OriginalMaterials[i] = render.sharedMaterial;
				}
			}
			else
			{
				for(int i=0;i<HitRenderers.Length;++i)
				{
					var render = HitRenderers[i];
					render.sharedMaterial = OriginalMaterials[i];
				}
			}
		}

		public void Hit()
		{
			if( !is_hit )
			{
				StartCoroutine( update_materials() );
			}
		}

		IEnumerator update_materials ()
		{
			is_hit = true;

			for( int i=0; i<HitRenderers.Length; ++i )
			{
				var render = HitRenderers[i];
				render.sharedMaterial = HitMaterial;
			}
			
			// Duration counts frames, not seconds: 7 means seven rendered frames.
			for(int i=0;i<Duration;++i)
			{
				yield return null;
			}
			
			for( int i=0; i<HitRenderers.Length; ++i )
			{
				var render = HitRenderers[i];
				render.sharedMaterial = OriginalMaterials[i];
			}

			is_hit = false;
		}
	}	
}
