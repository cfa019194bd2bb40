/*
 * Marks a selectable team choice and its label text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
	public class TeamSelectButton : MonoBehaviour 
	{
		public RoomObjectID TeamID;
		public Text Text;
		
		private void Start () 
		{
			
		}
	}
}
