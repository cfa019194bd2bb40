/*
 * Adds nothing to PlayerInput; it exposes only the inherited static lookups.
 */
using Rewired;
using UnityEngine;

namespace Oblerio
{
	public class StandalonePlayerInput : PlayerInput
	{
	}
}
