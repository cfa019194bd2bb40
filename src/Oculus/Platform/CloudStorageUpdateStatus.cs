/*
 * Outcome of a cloud storage update as a uint enum, with Unknown as zero and each member tagged
 * with an uppercase Description.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
    public enum CloudStorageUpdateStatus : uint
    {
        [Description("UNKNOWN")]
        Unknown,

        [Description("OK")]
        Ok,

        [Description("BETTER_VERSION_STORED")]
        BetterVersionStored,

        [Description("MANUAL_MERGE_REQUIRED")]
        ManualMergeRequired,
    }
}
