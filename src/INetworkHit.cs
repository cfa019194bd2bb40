/*
 * Hit contract with a float amount and no source id or type.
 */
using UnityEngine;

namespace Oblerio
{
    public interface INetworkHit
    {
        void CmdHit(Vector3 source, Vector3 direction, Vector3 point, float amount);
    }
}
