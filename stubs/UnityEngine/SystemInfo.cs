// Stand-in for the Unity engine (UnityEngine): SystemInfo, the device's description, set by the host.
namespace UnityEngine
{
	/// <summary>
	/// The device the game runs on. The game only reads it; the host sets the fields below before the start
	/// (by default a desktop machine with 4 GB of memory).
	/// </summary>
	public static class SystemInfo
	{
		/// <summary>Model name as the device reports it, e.g. "iPhone5,2", "iPad3,4", "iPod5,1" or "PC".</summary>
		public static string DeviceModel = "PC";
		/// <summary>Memory of the device in megabytes.</summary>
		public static int SystemMemorySize = 4096;

		public static string deviceModel { get { return DeviceModel; } }
		public static int systemMemorySize { get { return SystemMemorySize; } }
	}
}
