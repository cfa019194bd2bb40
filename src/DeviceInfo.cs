/*
 * Describes the device for analytics and purchase records. Value is built once, on first use:
 * model, unique id, operating system, memory in MB, platform, bundle id, game version and
 * serial. SERIAL is android.os.Build.SERIAL on Android and empty elsewhere.
 */
using UnityEngine;
using SimpleJSON;

namespace Oblerio {
	public static class DeviceInfo {
		static string serial;
		static JSONClass value;
		public static string SERIAL {
			get {
				if (serial == null) {
					serial = string.Empty;
					if (Application.platform == RuntimePlatform.Android) {
						serial = new AndroidJavaObject("android.os.Build").GetStatic<string>("SERIAL");
					}
				}
				return serial;
			}
		}
		public static JSONNode Value {
			get {
				if (value == null) {
					value = new JSONClass();
					value["model"] = SystemInfo.deviceModel;
					value["id"] = SystemInfo.deviceUniqueIdentifier;
					value["os"] = SystemInfo.operatingSystem;
					value["memory"].AsInt = SystemInfo.systemMemorySize;
					value["platform"] = Application.platform.ToString();
					value["bundle"] = Application.bundleIdentifier;
					value["version"] = GameConfig.Data.Version;
					value["serial"] = SERIAL;
				}
				return value;
			}
		}
	}
}
