/*
 * Bullet type for Enemy07 that adds nothing to PhysicsBullet.
 */
using UnityEngine;

namespace Oblerio {
    public class Enemy07Bullet : PhysicsBullet {



    }

}
