/*
 * Declares SafePlayerPrefs as a plain class with no members.
 */
using UnityEngine;

namespace Oblerio
{
    public class SafePlayerPrefs
    {
    }
}
