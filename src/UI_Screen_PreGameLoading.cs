/*
 * Shows the loading logo and a progress bar while GE_Main.LoadData runs as a coroutine, then opens
 * the main menu. Update reads the coroutine's last yielded value as a 0 to 100 percentage and
 * scales the bar from it. Once progress reaches 100, a half-second delay runs before the main menu
 * opens and local notifications are checked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



//--------------//
// screen class //
//--------------//
public class UI_Screen_PreGameLoading : UI_Screen_BaseOTTTDMenuScreen
{
	IEnumerator GEmainLoading;

	float loadingProgress = 0.0f;
	MGBaseObject	loadingBar;
	MGBaseObject	loadingBarCover;
	float			barW;

	Vector3 		loadingScale = Vector3.one;
	float			loadingFinishedDelay = 0.5f;

	public UI_Screen_PreGameLoading()
	{
		
	}
	
	protected override void createScreenArrangement()
	{
		GEmainLoading = GE_Main.instance.LoadData();
		StartCoroutine(GEmainLoading);


		//// Main Logo.
		MGBaseObject	logo	= createSpriteNamed( "gLoadingLogo" );
		logo.LPZ();
		logo.lz = -1.0f;
		logo.ly = 25.0f;
		logo.transform.localScale = Vector3.one * 1.75f;

		//// Load Bar
		loadingBar = createSpriteNamed("gBox");
		MGMeshUtil.setMeshColorOnGameObject( loadingBar.gameObject, OTTTDAssets.gcol_btnBlue, false );
		loadingBar.LPZ();
		barW = loadingBar.w;
		loadingBar.lz = -100.0f;
		loadingBar.y = bottomBorder + loadingBar.h2 + 25.0f;
		loadingScale.x = 0.0f;
		loadingScale.y = 0.5f;
		loadingBar.transform.localScale = loadingScale;
	}
	
	public override void Update()
	{
		base.Update();
		if(loadingProgress >= 1.0f)
		{
			loadingFinishedDelay -= MGTime.deltaTime;
			if(loadingFinishedDelay < 0.0f)
			{
				UI_MenuSystem.instance.openUIScreen( "mainMenu", string.Empty );
				CALVAVEX_LocalNotifications.Check();
			}else return;
		}

		// Current is cast to int and scaled by 0.01, so a yield of 50 gives 0.5. The x scale maps
		// 1.0 to the screen width minus 50. Re-anchoring x at leftBorder+25 each frame keeps the
		// left edge fixed while the bar grows.
		loadingProgress = (int)GEmainLoading.Current * 0.01f;
		loadingScale.x = loadingProgress * (width - 50) / barW;
		loadingBar.transform.localScale = loadingScale;
		loadingBar.x = leftBorder + loadingBar.w2 + 25.0f;
	}
}
