// Headless stand-in for the Unity engine: UnityEngine.SystemInfo.
namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }

    public enum NPOTSupport
    {
        None = 0,
        Restricted = 1,
        Full = 2
    }

    /// <summary>
    /// Each property is a fixed value for a headless desktop, not read from the machine the code
    /// runs on as in Unity.
    /// </summary>
    public sealed class SystemInfo
    {
        public static string operatingSystem { get { return "Linux"; } }
        public static string processorType { get { return "x86_64"; } }
        public static int processorCount { get { return 4; } }
        public static int systemMemorySize { get { return 4096; } }
        public static int graphicsMemorySize { get { return 512; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return "Unknown"; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0"; } }
        public static int graphicsShaderLevel { get { return 30; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static int maxTextureSize { get { return 4096; } }
        public static bool supports3DTextures { get { return false; } }
        public static bool supportsComputeShaders { get { return false; } }
        public static bool supportsInstancing { get { return false; } }
        public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
        public static bool supportsShadows { get { return false; } }
        public static bool supportsRenderTextures { get { return true; } }
        public static int supportedRenderTargetCount { get { return 1; } }
        public static string deviceModel { get { return "Headless"; } }
        public static bool supportsAccelerometer { get { return false; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsLocationService { get { return false; } }
        public static bool supportsVibration { get { return false; } }
        public static bool supportsImageEffects { get { return false; } }
    }
}
