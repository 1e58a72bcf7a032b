// Stand-in for the Prime31 Play Game Services event manager: only the failed cloud events are raised.
using System;

public class GPGManager
{
	public static event Action<int, string> loadCloudDataForKeySucceededEvent;
	public static event Action<string> loadCloudDataForKeyFailedEvent;
	public static event Action<int, string> updateCloudDataForKeySucceededEvent;
	public static event Action<string> updateCloudDataForKeyFailedEvent;

	/// <summary>
	/// Raised synchronously; the real service answers later.
	/// </summary>
	internal static void raiseLoadCloudDataForKeyFailed(string error)
	{
		if (loadCloudDataForKeyFailedEvent != null)
		{
			loadCloudDataForKeyFailedEvent(error);
		}
	}

	internal static void raiseUpdateCloudDataForKeyFailed(string error)
	{
		if (updateCloudDataForKeyFailedEvent != null)
		{
			updateCloudDataForKeyFailedEvent(error);
		}
	}
}
