/*
 * Plain data for a team: a byte ID, a display name and a colour.
 */
using UnityEngine;

namespace Oblerio
{
public class Team
{
	public byte ID;
	public string Name;
	public UnityEngine.Color Color;
}
}
