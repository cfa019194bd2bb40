/*
 * A SectionMember subtype that adds no members of its own.
 */
namespace Oblerio
{
	public class PickupSectionMember : SectionMember
	{
	}
}
