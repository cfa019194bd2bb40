/*
 * An empty MonoBehaviour component with no fields or methods of its own.
 */
using UnityEngine;

namespace Oblerio
{
	public class PickupSpawner1 : MonoBehaviour
	{
	}
}
