/*
 * Loads the scene SP-01-2 through Game.ChangeScene when an object tagged Player enters the
 * trigger.
 */
using UnityEngine;

namespace Oblerio
{
	public class NextLevelOnTrigger : MonoBehaviour
	{
		void OnTriggerEnter(Collider other)
		{
			if (other.CompareTag("Player"))
			{
				Game.ChangeScene("SP-01-2");
			}
		}
	}
}
