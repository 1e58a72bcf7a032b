/*
 * Developer screen of cheat and storage buttons. Each handler acts only on the up phase, changes
 * game data or stored settings, and calls flashScreen. flashScreen shows a large white square, and
 * Update hides it again shortly after. Two side-by-side buttons set the global alwaysKeepData
 * value, and the one shown in orange marks the current setting.
 */
using UnityEngine;

public class UI_Screen_DevMenu : UI_Screen_BaseOTTTDMenuScreen
{
	private MGBaseObject _whitesquare;
	/// <summary>
	/// Keeps the flash square visible for one more Update: the next Update sees it true and only
	/// clears it, and the Update after that hides the square.
	/// </summary>
	private bool _squaredelay;
	#region Base Arrangement
	protected override void createScreenArrangement()
	{
		_whitesquare = createSpriteNamed ("gWhiteSquare");
		_whitesquare.transform.localScale = Vector3.one * 500;
		_whitesquare.gameObject.SetActive(false);

		MGBaseObject unlock = createLabeledRectangularBtn("unlock levels", OTTTDAssets.gcol_btnBlue, OTTTDAssets.gcol_btnTextLabelDarkBlue, false, 1f, 1f);
		unlock.x = 0;
		// Rows step down from y 384 by the unlock button's height plus 6, so every row is spaced
		// by unlock.h.
		unlock.y = 384.0f-(unlock.h+6)*1;
		
		setObjectInteraction(unlock, MGUIInteraction.interactionPhase.all, unlocklevels, null, 1.3f, string.Empty, 0);

		MGBaseObject clear = createLabeledRectangularBtn("clear data", OTTTDAssets.gcol_btnBlue, OTTTDAssets.gcol_btnTextLabelDarkBlue, false, 1f, 1f);
		clear.x = 0;
		clear.y = 384.0f-(unlock.h+6)*2;
		
		setObjectInteraction(clear, MGUIInteraction.interactionPhase.all, clearAll, null, 1.3f, string.Empty, 0);

		Color colorAlways = OTTTDAssets.gcol_btnBlue;
		// Orange marks the active option: 1 means keep data across versions, and any other value
		// (default 0) means clear on a new version.
		if (MGLocalStorage.getGlobalFloat("alwaysKeepData",0f) == 1)
			colorAlways = OTTTDAssets.gcol_btnOrange;
		
		MGBaseObject alwaysText = createLabeledRectangularBtn("keep data across versions", colorAlways, OTTTDAssets.gcol_btnTextLabelDarkBlue, false, 2f, 1f);
		// Row 3 holds two double-width buttons, one on each side of x 0 with a 10-unit gap from
		// the centre.
		alwaysText.x = -alwaysText.w2-10f;
		alwaysText.y = 384.0f-(unlock.h+6)*3;
		
		setObjectInteraction(alwaysText, MGUIInteraction.interactionPhase.all, keepData, null, 1.3f, string.Empty, 0);

		colorAlways = OTTTDAssets.gcol_btnBlue;
		if (MGLocalStorage.getGlobalFloat("alwaysKeepData",0f) != 1)
			colorAlways = OTTTDAssets.gcol_btnOrange;
		
		MGBaseObject alwayBut = createLabeledRectangularBtn("clear data on new version", colorAlways, OTTTDAssets.gcol_btnTextLabelDarkBlue, false, 2f, 1f);
		alwayBut.x = alwayBut.w2+10f;
		alwayBut.y = 384.0f-(unlock.h+6)*3;
		
		setObjectInteraction(alwayBut, MGUIInteraction.interactionPhase.all, clearDataNewVersion, null, 1.3f, string.Empty, 0);

		MGBaseObject ateam = createLabeledRectangularBtn("full team", OTTTDAssets.gcol_btnBlue, OTTTDAssets.gcol_btnTextLabelDarkBlue, false, 1f, 1f);
		ateam.x = 0;
		ateam.y = 384.0f-(unlock.h+6)*4;
			
		setObjectInteraction(ateam, MGUIInteraction.interactionPhase.all, allTeam, null, 1.3f, string.Empty, 0);

		MGBaseObject cash = createLabeledRectangularBtn("lots of cash", OTTTDAssets.gcol_btnBlue, OTTTDAssets.gcol_btnTextLabelDarkBlue, false, 1f, 1f);
		cash.x = 0;
		cash.y = 384.0f-(unlock.h+6)*5;
		
		setObjectInteraction(cash, MGUIInteraction.interactionPhase.all, lotsOfCash, null, 1.3f, string.Empty, 0);

		MGBaseObject xp = createLabeledRectangularBtn("lots of xp", OTTTDAssets.gcol_btnBlue, OTTTDAssets.gcol_btnTextLabelDarkBlue, false, 1f, 1f);
		xp.x = 0;
		xp.y = 384.0f-(unlock.h+6)*6;
		
		setObjectInteraction(xp, MGUIInteraction.interactionPhase.all, lotsOfXP, null, 1.3f, string.Empty, 0);

	}
	
	void flashScreen()
	{
		_squaredelay = true;
		_whitesquare.gameObject.SetActive(true);
	}

	void lotsOfCash (MGUIInteraction uiInteraction)
	{
		
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down )
		{
		}
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{
			// Selects save slot 0 before changing data, then grants 1,000,000 hero coins and
			// 10,000 gems.
			MGLocalStorage.setSaveSlot(0);
			GE_GameData.giveHeroCoins(1000000);		
			GE_GameData.giveGems(10000);
			flashScreen();
		}
	}
	

	void lotsOfXP (MGUIInteraction uiInteraction)
	{
		
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down )
		{
		}
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{
			MGLocalStorage.setSaveSlot(0);
			// Gives each hero in the team 10,000,000 XP, then saves the team.
			foreach(var hero in GE_GameData.getHeroTeam())
			{
				hero.Value.giveXP(10000000);
			}
			GE_GameData.dataSave_heroTeam();
			flashScreen();
		}
	}
	

	void unlocklevels (MGUIInteraction uiInteraction)
	{
		
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down )
		{
		}
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{

			// Only changes the level select flag; nothing here writes it to storage.
			UI_Screen_LevelSelect.instance.useLevelLocks = false;
			flashScreen();

		}
	}

	void keepData (MGUIInteraction uiInteraction)
	{
		
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down )
		{
		}
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{
			MGLocalStorage.setGlobalFloat("alwaysKeepData", 1f);
			flashScreen();
			// The button colours are read from storage in createScreenArrangement; the screen is
			// closed and reopened after the new value is stored.
			closeScreen();
			openScreen();
		}
	}

	void clearDataNewVersion(MGUIInteraction uiInteraction)
	{
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down )
		{
		}
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{
			MGLocalStorage.setGlobalFloat("alwaysKeepData", 0);
			flashScreen();
			closeScreen();
			openScreen();
		}
	}
	
	void clearAll(MGUIInteraction uiInteraction)
	{
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down )
		{
		}
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{
			// Clears in-memory data, deletes save slots 0, 1 and 2 in turn, then deletes all
			// PlayerPrefs; slot 2 is still selected afterwards.
			GE_GameData.clearListsAndDictionaries();
			MGLocalStorage.setSaveSlot(0);
			MGLocalStorage.deleteCurrentSlot();
			MGLocalStorage.setSaveSlot(1);
			MGLocalStorage.deleteCurrentSlot();
			MGLocalStorage.setSaveSlot(2);
			MGLocalStorage.deleteCurrentSlot();
			PlayerPrefs.DeleteAll();
			flashScreen();
		}
	}
	void allTeam (MGUIInteraction uiInteraction)
	{
		
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down )
		{
		}
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up )
		{
			MGLocalStorage.setSaveSlot(0);
			// Passes a one-element array whose only element is null as the command arguments.
			GE_Main.instance.handConsoleCommand_allteam(new string[1]);
			flashScreen();
		}
	}
	#endregion	
	public override void Update ()
	{
		if (!_squaredelay)
			_whitesquare.gameObject.SetActive(false);
		
		_squaredelay = false;
		base.Update ();

	}
}
