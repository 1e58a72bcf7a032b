// Stand-in for the Prime31 Play Game Services plugin: the player is never signed in and the cloud is unreachable.

public class PlayGameServices
{
	// Set only by tests: makes isSignedIn answer signed in. Nothing in the program sets it.
	public static bool testSignedIn;

	/// <summary>
	/// Begins no sign-in, unlike the plugin; no result event follows.
	/// </summary>
	public static void authenticate()
	{
	}

	public static bool isSignedIn()
	{
		return testSignedIn;
	}

	public static void setAchievementToastSettings(GPGToastPlacement placement, int offset)
	{
	}

	public static void showLeaderboards()
	{
	}

	public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope)
	{
	}

	public static void submitScore(string leaderboardId, long score)
	{
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
	}

	public static void showAchievements()
	{
	}

	public static void loadCloudDataForKey(int key, bool useRemoteDataForConflictResolution)
	{
		GPGManager.raiseLoadCloudDataForKeyFailed("Not signed in: cloud data for key " + key + " not loaded");
	}

	public static void setStateData(string data, int key)
	{
	}

	public static void updateCloudDataForKey(int key, bool useRemoteDataForConflictResolution)
	{
		GPGManager.raiseUpdateCloudDataForKeyFailed("Not signed in: cloud data for key " + key + " not saved");
	}
}
