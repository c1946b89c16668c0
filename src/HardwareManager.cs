using UnityEngine;

/// <summary>
/// Tells what the device can afford, from its model and memory (SystemInfo).
/// </summary>
public class HardwareManager : SingletonBehaviour<HardwareManager>
{
	/// <summary>
	/// A device with less memory than this (in MB) is low end: 512 MB devices such as the iPhone 4 or the
	/// iPad 2 are, 1 GB devices and up are not.
	/// </summary>
	private const int LOW_END_MEMORY_SIZE = 1024;
	private const string IPHONE_MODEL_PREFIX = "iPhone";
	private const string IPOD_MODEL_PREFIX = "iPod";

	#region public methods
	/// <summary>
	/// Whether the device has less than LOW_END_MEMORY_SIZE (1024 MB) of memory. Low end devices get fewer
	/// stickers, smaller photos and unload the assets they no longer use at once.
	/// </summary>
	public bool IsLowEndDevice()
	{
		return SystemInfo.systemMemorySize < LOW_END_MEMORY_SIZE;
	}

	/// <summary>
	/// Whether the device is an iPhone or an iPod touch (its model starts with "iPhone" or "iPod", as "iPhone5,2").
	/// </summary>
	public bool IsIPhoneOrIPod()
	{
		string model = SystemInfo.deviceModel;
		if (string.IsNullOrEmpty(model))
		{
			return false;
		}
		return model.StartsWith(IPHONE_MODEL_PREFIX, System.StringComparison.Ordinal) || model.StartsWith(IPOD_MODEL_PREFIX, System.StringComparison.Ordinal);
	}
	#endregion
}
