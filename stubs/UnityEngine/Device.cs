// Stand-in for UnityEngine's Screen, SleepTimeout, SystemInfo, Cursor and AndroidJavaObject: a
// 1920x1080 screen that shows nothing, this machine's own values where .NET gives them, no Java VM.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        // The machine's product name where the system tells it, as Unity reports on desktops.
        public static string deviceModel
        {
            get
            {
                const string dmi = "/sys/class/dmi/id/product_name";
                string model = File.Exists(dmi) ? File.ReadAllText(dmi).Trim() : "";
                return model.Length > 0 ? model : Environment.MachineName;
            }
        }

        public static string deviceUniqueIdentifier
        {
            get
            {
                const string id = "/etc/machine-id";
                return File.Exists(id) ? File.ReadAllText(id).Trim() : Environment.MachineName;
            }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }

        // In megabytes.
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); }
        }

        // Unity answers true everywhere; effects simply draw nothing here.
        public static bool supportsImageEffects
        {
            get { return true; }
        }

        public static bool supportsGyroscope
        {
            get { return false; }
        }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    // No Java VM here: the fields of android.os.Build read as Build.UNKNOWN, what Android gives for a
    // value it does not know; anything else fails as a Java call would.
    public class AndroidJavaObject
    {
        readonly string class_name;

        public AndroidJavaObject(string className, params object[] args)
        {
            class_name = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (class_name == "android.os.Build" && typeof(T) == typeof(string))
                return (T)(object)"unknown";
            throw new Exception("AndroidJavaObject: no Java VM for " + class_name + "." + fieldName);
        }
    }
}
