using UnityEngine;
using Xunit;

public class CloudSaveTests
{
	[Fact]
	public void CloudKeepsNothingWhilePlayGamesIsSignedOut()
	{
		HeadlessPlayer.Reset();
		CALVAVEX_Cloud.Initialize();
		CALVAVEX_Cloud.Set("heroCoins", 250);

		Assert.False(CALVAVEX_Cloud.IsAvailable());
		Assert.Equal(7, CALVAVEX_Cloud.Get("heroCoins", 7));
	}
}
