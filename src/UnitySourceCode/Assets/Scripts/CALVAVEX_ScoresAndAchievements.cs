/*
 * Wraps Google Play Games services. The leaderboard and achievement UI calls start a login instead
 * when the player is not signed in. Score submission and achievement unlocks do nothing without a
 * signed-in player.
 */
using UnityEngine;

public class CALVAVEX_ScoresAndAchievements : MonoBehaviour
{
	private static bool isLoggedIn = false;
	
	public static void Initialize()
	{
		if (!isAuthenticated) {
			Login ();	
		}
	}
	
	private static void Login()
	{
		Debug.Log("CALVAVEX_ScoresAndAchievements.Login()");
		PlayGameServices.authenticate();
		PlayGameServices.setAchievementToastSettings(GPGToastPlacement.Bottom,50);
	}
	
	/// <summary>
	/// This queries the plugin on every access rather than caching the result.
	/// </summary>
	public static bool isAuthenticated { get { return PlayGameServices.isSignedIn(); } }

	public static void ScoresShow(string leaderboardId=""){
		
		if (!isAuthenticated) {
			Login();
			return;
		} else if (leaderboardId == string.Empty) {
			PlayGameServices.showLeaderboards();
		} else {
			PlayGameServices.showLeaderboard(leaderboardId, GPGLeaderboardTimeScope.AllTime);
		}
	}

	public static void ScoreSubmit(int score, string leaderBoardID){
		if (isAuthenticated) {
			PlayGameServices.submitScore(leaderBoardID,score);
		} else {
			return;
		}
	}

	public static void AchievementUnlock(string achievementId){
		if (isAuthenticated) {
			PlayGameServices.unlockAchievement(achievementId, true);
		} else {
			return;
		}
	}

	public static void AchievementsShowAll(){
		if (!isAuthenticated) {
			Login();
			return;
		} else {
			PlayGameServices.showAchievements();
		}
	}
}
