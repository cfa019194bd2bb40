/*
 * A component whose Start method has an empty body.
 */
using UnityEngine;

namespace Oblerio
{
	public class Spectator : MonoBehaviour
	{
		void Start()
		{

		}
	}
}
