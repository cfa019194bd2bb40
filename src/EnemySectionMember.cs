/*
 * SectionMember subclass that adds nothing; its constructor is empty.
 */
using UnityEngine;

namespace Oblerio
{
	public class EnemySectionMember : SectionMember
	{
		public EnemySectionMember () {
		}
	}
	
}
