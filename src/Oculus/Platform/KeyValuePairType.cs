/*
 * Value kinds for key-value pairs: string, integer, double or unknown, uint-backed with
 * Description tags.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
    public enum KeyValuePairType : uint
    {
        [Description("STRING")]
        String,

        [Description("INTEGER")]
        Int,

        [Description("DOUBLE")]
        Double,

        [Description("UNKNOWN")]
        Unknown,
    }
}
