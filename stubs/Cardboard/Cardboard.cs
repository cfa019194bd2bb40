// Stand-in for the Cardboard SDK's Cardboard component: the scene's instance through SDK, its
// distortion-correction setting, and Recenter, which resets the head tracking it keeps.
using UnityEngine;

public class Cardboard : MonoBehaviour
{
    public enum DistortionCorrectionMethod
    {
        None,
        Native,
        Unity
    }

    static Cardboard sdk;

    public static Cardboard SDK
    {
        get
        {
            if (sdk == null)
                sdk = FindObjectOfType<Cardboard>();
            return sdk;
        }
    }

    public DistortionCorrectionMethod DistortionCorrection = DistortionCorrectionMethod.Unity;

    Quaternion head_rotation = Quaternion.identity;

    public void Recenter()
    {
        head_rotation = Quaternion.identity;
        Debug.Log("[Cardboard stand-in] head tracking recentered");
    }
}
