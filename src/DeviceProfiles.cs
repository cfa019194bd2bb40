/*
 * Builds, once and statically, the list of gamepad profiles usable on this platform. It does this
 * by reflecting over every loaded assembly, and it also builds a lookup from joystick name to
 * profile.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using InControl;

namespace Oblerio {
	// Список поддерживаемых InControl профайлов джойстиков
	public class DeviceProfiles {
		public static List<UnityInputDeviceProfile> Supported = new List<UnityInputDeviceProfile>();
		public static Dictionary<String, UnityInputDeviceProfile> ByJoystickName = new Dictionary<String, UnityInputDeviceProfile>();

		static DeviceProfiles() {
			Type unityProfileType = typeof(UnityInputDeviceProfile);
			Type autoDiscoverType = typeof(AutoDiscover);
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (var assembly in assemblies) {
				foreach (Type type in assembly.GetTypes()) {
					if (type.IsSubclassOf(unityProfileType)) {
						// Only subclasses that carry AutoDiscover directly count, because
						// inherited attributes are ignored. Each one is created through its
						// parameterless constructor.
						object[] attrs = type.GetCustomAttributes(autoDiscoverType, false);
						if (attrs != null && attrs.Length > 0) {
							UnityInputDeviceProfile profile = (UnityInputDeviceProfile)Activator.CreateInstance(type);
							if(profile.IsSupportedOnThisPlatform){
								Supported.Add (profile);
								if (profile.JoystickNames != null) {
									foreach (string joystickName in profile.JoystickNames) {
										// When two profiles claim the same joystick name, the
										// first one enumerated keeps it, so the result depends on
										// the order of assemblies and types.
										if (!ByJoystickName.ContainsKey (joystickName)) {
											ByJoystickName.Add (joystickName, profile);
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
