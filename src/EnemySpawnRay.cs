/*
 * Pooled line effect that draws from a fixed point to an enemy's drop position for half a second
 * while scrolling its texture, then returns itself to the pool.
 */
using UnityEngine;
using System.Collections;


namespace Oblerio
{
	public class EnemySpawnRay : PoolItem
	{
		public LineRenderer Line;

		private static Vector2 EnemySpawnLineOffset = new Vector2(-3f, 0f);
		private float timeout;

		// ------------------------------------------------------------------------
		// Track
		// ------------------------------------------------------------------------
		public void Track(Vector3 pos1, Enemy enemy)
		{
			Activate();

			Line.SetPosition(0, pos1);
			StartCoroutine(track(enemy));
		}

		// ------------------------------------------------------------------------
		// track
		// ------------------------------------------------------------------------
		private IEnumerator track(Enemy enemy)
		{
			timeout = 0.5f;
			while (timeout > 0f)
			{
				Line.SetPosition(1, enemy.transform.position + enemy.DropPos);

				// The offset is applied to the shared material, so every line that uses it scrolls
				// together, at 3 units per second.
				Line.sharedMaterial.mainTextureOffset += EnemySpawnLineOffset * Time.deltaTime;
				timeout -= Time.deltaTime;
				yield return null;
			}

			Release();
		}
	} // class EnemySpawnRay
} // namespace Oblerio
