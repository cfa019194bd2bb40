/*
 * Deactivates every active child Enemy as soon as it starts, then after HoldTimeout seconds
 * reactivates them one per frame.
 */
using UnityEngine;
using System.Collections;

namespace  Oblerio 
{
	public class HoldEnemy05 : MonoBehaviour {
		public float HoldTimeout = 3f;

		IEnumerator Start()
		{
			var bots = GetComponentsInChildren<Enemy>();
			foreach(var bot in bots){ bot.gameObject.SetActive(false); }

			yield return new WaitForSeconds( HoldTimeout );

			foreach(var bot in bots){ bot.gameObject.SetActive(true); yield return null; }
		}
	}	
}
