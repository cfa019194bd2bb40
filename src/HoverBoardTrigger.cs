/*
 * A component whose trigger-enter handler has an empty body and takes no action.
 */
using UnityEngine;

namespace Oblerio
{
	public class HoverBoardTrigger : MonoBehaviour
	{
		void OnTriggerEnter(Collider other)
		{
		}
	}
}
