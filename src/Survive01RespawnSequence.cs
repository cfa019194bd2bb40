/*
 * Declares the Survive01 respawn sequence, which adds nothing and inherits all its behaviour from
 * RespawnSequence.
 */
using UnityEngine;

namespace Oblerio
{
    public class Survive01RespawnSequence : RespawnSequence
    {
    }
}
