using UnityEngine;

public class LeaderboardManager {
    public static string GetLeaderboardID(int endlessLevelNumber)
    {
        // endlessLevelNumber indexes the array directly: valid range is 0..4, anything else throws
        // IndexOutOfRangeException. Index 0 is level 1.
        return androidLeaderboardIDs[endlessLevelNumber];
    }

    static string[] androidLeaderboardIDs = new string[]
    {
        "YOUR_LEADERBOARD_ID_1", // rank 1 'ranked on powered up level 1 (endless)
        "YOUR_LEADERBOARD_ID_2", // rank 1 'ranked on powered up level 2 (endless)
        "YOUR_LEADERBOARD_ID_3", // rank 1 'ranked on powered up level 3 (endless)
        "YOUR_LEADERBOARD_ID_4", // rank 1 'ranked on powered up level 4 (endless)
        "YOUR_LEADERBOARD_ID_5", // rank 1 'ranked on powered up level 5 (endless)
    };
}
