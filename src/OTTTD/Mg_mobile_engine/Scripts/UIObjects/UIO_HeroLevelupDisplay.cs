/*
 * Post-mission row for one hero. initObject lays out the portrait at half scale, a horizontal bar
 * showing progress to the next level, and an orange label with the XP earned during the mission.
 */
using UnityEngine;

public class UIO_HeroLevelupDisplay : MGBaseObject
{
	GE_HeroDataFile _heroData;

	public UIO_HeroLevelupDisplay()
	{
	}

	public override void init()
	{
		base.init();
	}
	
	public void initObject(GE_HeroDataFile inData)
	{
		_heroData = inData;
		
		MGBaseObject portraitsprite = _uiScreen.createSpriteNamed(_heroData.getPortraitSprite());
		portraitsprite.transform.parent = this.transform;
		portraitsprite.LPZ();
		portraitsprite.transform.localScale = Vector3.one * 0.5f;
		
		
		// XP gained since the mission began, truncated to an int.
		int xpEarned = (int)(_heroData.xp - _heroData.xpAtStartOfMission);
		MGSpriteString xpLabel = _uiScreen.createCustomObject<MGSpriteString>("xpEarned");
		xpLabel.transform.parent = this.transform;
		xpLabel.LPZ();
		xpLabel.setString("XP: " + xpEarned, "font_OTTTD_subHeading", OTTTDAssets.gcol_btnOrange, true);
		
		
		float progressBarP = inData.calculateProgressToNextLevel();
		
		MGVerticalPercentageBar progBar = _uiScreen.createTypedObjectFromPrefab<MGVerticalPercentageBar>(OTTTDAssets.instance.ui_verticalPercentageBar);
		progBar.transform.parent = this.transform;
		progBar.LPZ();
		progBar.transform.Rotate(new Vector3(0, 0, 90f));
		
		progBar.setPercentage(progressBarP);
		
		// The bar is rotated 90 degrees about z, so its height runs along x and h2 is used for
		// horizontal spacing. For example, portrait lx 0, w2 40 and bar h2 60 give bar lx 105 and
		// label lx 170.
		progBar.lx = portraitsprite.lx + portraitsprite.w2 + progBar.h2 + 5;
		
		xpLabel.lx = progBar.lx + progBar.h2 + 5;
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
		
	}
}
