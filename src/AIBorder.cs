/*
 * Empty MonoBehaviour with no fields or behavior; its constructor does nothing.
 */
using UnityEngine;

namespace Oblerio
{
	public class AIBorder : MonoBehaviour {
		public AIBorder () {
		
		}
	}
	
}
