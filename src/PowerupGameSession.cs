/*
 * A GameSession subclass whose only added member is an empty Start.
 */
using UnityEngine;

namespace Oblerio
{
    public class PowerupGameSession : GameSession
    {
        void Start()
        {
		
        }
    }
}
