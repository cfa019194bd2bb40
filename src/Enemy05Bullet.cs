/*
 * A PhysicsBullet subtype that adds no members of its own.
 */
using UnityEngine;

namespace Oblerio
{
	public class Enemy05Bullet : PhysicsBullet
	{
	}	
}
