// Stand-in for the Oculus Utilities' OVRManager: the scene component that src/ subclasses
// (OVRManagerHardcode); no headset is driven, so it holds nothing of its own.
using UnityEngine;

public class OVRManager : MonoBehaviour
{
}
