/*
 * Keeps the mouse sensitivity as a stored fraction and as its scaled value. Every change is saved
 * to PlayerPrefs.
 */
using UnityEngine;

public class MouseSettings {

	// Sensitivity лежит в диапазоне 0-1 - меняется на плюс-минус 0.1f за раз
	const string PREFS_KEY = "Settings.MouseSensitivity";
	const float min = 0.1f;
	const float max = 6f;
	/// <summary>
	/// Without a saved value, the default is 0.5, which gives SensitivityVal = Lerp(0.1, 6, 0.5) =
	/// 3.05.
	/// </summary>
	public static float Sensitivity = PlayerPrefs.HasKey (PREFS_KEY) ? PlayerPrefs.GetFloat (PREFS_KEY) : 0.5f;
	public static float SensitivityVal = Mathf.Lerp (min, max, Sensitivity);

	static public string SensitivityStr {
		get {
			return ((int)(Sensitivity * 10)).ToString();
		}
	}

	static public void ChangeSensitivity(int delta) {
		// A delta of 1 adds 0.1, so 0.5 becomes 0.6 and SensitivityStr shows "6". The result is
		// then clamped to between 0.1 and 1.
		Sensitivity += delta / 10f;
		if (Sensitivity > 1) {
			Sensitivity = 1;
		}
		if (Sensitivity < min) {
			Sensitivity = min;
		}
		SensitivityVal = Mathf.Lerp (min, max, Sensitivity);
		Debug.Log(" Sensitivity: " + Sensitivity + " SensitivityVal: " + SensitivityVal);
		PlayerPrefs.SetFloat (PREFS_KEY, Sensitivity);
		PlayerPrefs.Save ();
	}
}
