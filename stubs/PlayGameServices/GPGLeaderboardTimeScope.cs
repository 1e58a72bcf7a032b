// Stand-in for the Prime31 Play Game Services leaderboard time scope.

public enum GPGLeaderboardTimeScope
{
	AllTime
}
