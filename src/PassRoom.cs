/*
 * A Room that also holds two TriggerProxy sections assigned in the inspector.
 */
using UnityEngine;

namespace Oblerio
{
    public class PassRoom : Room
    {
        public TriggerProxy Section1;
        public TriggerProxy Section2;
    }
}
