/*
 * Builds the briefing screen shown before a level starts. initDisplay looks up the pending level
 * prefab and adds a faint world icon and a rotating planet model. It then stacks lines of text
 * down from the screen's top-left corner, each sliding in a little later than the one before.
 * Finally it fires the intro transition. CreateString shares two running values with initDisplay:
 * _ystack (the vertical offset) and _delayStack (the slide delay). Update spins the planet each
 * frame once it exists.
 */
using UnityEngine;
using System;	
using System.Collections.Generic;
												
public class UIO_PendingLevelDisplay : MGBaseObject
{	
	///////////////// ****** GEOMETRY ****** //////////////////*

	GE_LevelArrangement _level;
	/// <summary>
	/// Stays null until a level arrangement is found, so Update does not rotate anything before
	/// then.
	/// </summary>
	MGBaseObject _planetPrefab;

	/// <summary>
	/// Running downward offset from the top border for the next text line; CreateString advances
	/// it.
	/// </summary>
	float _ystack;
	/// <summary>
	/// Running start delay for the next text line's slide; CreateString adds 0.1 per line and
	/// initDisplay adds 0.7 pauses between blocks.
	/// </summary>
	float _delayStack;

	List<UI_Transition_Item> transitions;


	

	//////////////// ****** USER VARS ****** ////////////////

	Vector3 _planetRot = new Vector3(1,0.7f,0.1f);


	//////// ****** UNITY CALLBACKS ****** /////////////////////

	public UIO_PendingLevelDisplay () : base()
	{

	}

	/// <summary>
	/// Must run after the object has its UI screen, since every created element comes from
	/// _uiScreen.
	/// </summary>
	public void initDisplay()
	{




		// Foundations
		MGBaseObject icon = null;

		Transform pendingLevel = null;


		
		// Endless and campaign modes index different level lists with the same level number.
		if(GE_Main.instance.endlessMode)
		{
			pendingLevel = OTTTDAssets.instance.getLevelByName( GE_GameData.getEndlessLevels()[GE_Main.instance.getLevelNum()].prefabName );
		}
		else
		{
			pendingLevel = OTTTDAssets.instance.getLevelByName( GE_GameData.getCampaignLevels()[GE_Main.instance.getLevelNum()].prefabName );
		}


        // If no prefab with that name is found, both the icon and the planet are skipped, but the
        // text block below still runs and reads _level.
        if(pendingLevel != null)
		{
            _level = pendingLevel.GetComponent<GE_LevelArrangement>();
			

			if(_level != null)
			{
				// World Icons
				if(_level.groundTexture == GE_GameMap.GROUND_TEXTURE.steamCrust)
				{
					icon = _uiScreen.createSpriteNamed("gWorldIconSC");
				}
				if(_level.groundTexture == GE_GameMap.GROUND_TEXTURE.horror)
				{
					icon = _uiScreen.createSpriteNamed("gWorldIconHL");
				}

				// Parenting before setting lx/ly makes the zero offsets centre the icon on this
				// display.
				icon.transform.parent = this.transform;

                icon.lx = 0;
				icon.ly = 0;

                icon.z = -25;
				icon.transform.localScale = Vector3.one * 7;



                // Tints the enlarged icon with a 25% transparency colour so it sits behind the
                // text as a backdrop.
                MGMeshUtil.setMeshColorOnGameObject( icon.gameObject, OTTTDAssets.gcol_transparency25, false);




                // Setup Planet
                _planetPrefab = _uiScreen.createObjectFromPrefab(GE_GameData.GetPlanetPrefab(_level.groundTexture));
                _planetPrefab.transform.parent = this.transform;



                // Places the planet in world space relative to the map camera: 2000 units ahead,
                // 100 to the right and 50 below its view centre.
                _planetPrefab.transform.position = GE_GameMap.instance.mapCamera.transform.position +
                                                    ( GE_GameMap.instance.mapCamera.transform.forward * 2000 ) +
                                                    ( GE_GameMap.instance.mapCamera.transform.right * 100 ) +
                                                    ( GE_GameMap.instance.mapCamera.transform.up * -50 );

                _planetPrefab.transform.localScale = Vector3.one * 1.5f;

                // Copies the rotation from the prefab asset rather than the new instance, so each
                // briefing starts from the authored orientation before Update spins it.
                _planetPrefab.transform.rotation = GE_GameData.GetPlanetPrefab(_level.groundTexture).transform.rotation;

                // Moves the planet and all its children to the Default layer.
                MGTools.recursiveLayerChange(_planetPrefab.transform, "Default");



            }


        }


		// Articulation
		_ystack = 40.0f;
		// Text starts 40 units below the top border, and the first line begins sliding in after
		// 0.5 seconds.
		_delayStack = 0.5f;


		// Each call adds one line. Passing true leaves an extra blank line-height gap after it,
		// which separates the blocks.
		CreateString("CONNECTING..........");
		CreateString("OPENING TRANS-DIMENSIONAL RIFT...", false);
		CreateString("LOCATING DESTINATION...", true);

		CreateString("------------------------------------------------");
		// Requires _level to be set, since the world name comes from the level arrangement.
		CreateString(_level.GetWorldName() + " DIMENSION LOCATED. RIFT OPEN");
		CreateString("------------------------------------------------", true);


		_delayStack += 0.7f;
        CreateString("BRIEF: DESTROY PROBABLE THREAT");
		// UnityEngine.Random.Range with ints excludes the maximum, so the figure runs from 10 to
		// 99 billion.
		CreateString("CONTRACT VALUE: $" + UnityEngine.Random.Range(10, 100) + ",000,000,000");

        // Picks one of three weather and wifi pairs at random; Range(0,3) yields 0, 1 or 2.
        switch (UnityEngine.Random.Range(0,3))
        {
            case 0:

                CreateString("WEATHER: CLOUDY WITH A CHANCE OF RAIN");
                CreateString("WIFI: PATCHY");



                break;
            case 1:

                CreateString("WEATHER: CLEAR. GOOD BEACH WEATHER");
                CreateString("WIFI: A-OK");


                break;
            case 2:

                CreateString("WEATHER: GIB STORM INBOUND");
                CreateString("WIFI: NO CHANCE");


                break;
        }



		CreateString("TIME FRAME: ASAP", true);

		_delayStack += 0.7f;
		CreateString("ARE YOU READY?");



		// Fired after every line is created, so the intro transition includes all of them.
		UI_Transition_Item.Trigger( this.gameObject, UI_Transition_Item.eTriggerType.intro, null);

	}


	/// <summary>
	/// Creates one left-aligned white text line at the current stack position, then advances
	/// _ystack and _delayStack for the next call.
	/// </summary>
	private void CreateString(string inString, bool trailingLineSpace = false)
	{
		MGSpriteString str = _uiScreen.createCustomObject<MGSpriteString>("text");
		str.transform.parent = this.transform;
        

		str.alignment = MGSpriteString.stringAlignment.left;
		str.setString(inString, "font_OTTTD_body", Color.white);
        str.LPZ();
        


		// Positions are absolute screen coordinates: 50 in from the left border and _ystack down
		// from the top border.
		str.x = _uiScreen.leftBorder + 50;
        str.y = _uiScreen.topBorder - _ystack;

        // The duration works out to 0.001 for every non-empty string here, since the length
        // cancels. The start delay comes from the running _delayStack.
        UI_Transition_Item.TemplateTextSlide( str.transform, ( 0.001f / inString.Length ) * inString.Length, _delayStack);


		// Example: with _ystack at 40 and a line height of 20, this line sits at top minus 40. The
		// next one sits at top minus 65, or top minus 90 with a trailing space.
		_ystack += str.stringHeight + 5;

		if(trailingLineSpace)
			_ystack += (str.stringHeight + 5);


		_delayStack += 0.1f;


	}



	public override void Update()
	{

        if (_planetPrefab != null)
        {
			// Rotates about the fixed tilted axis at 5 degrees per second of UI time.
			_planetPrefab.transform.Rotate( _planetRot, MGTime.deltaTimeUI * 5.0f);
        }


	}



}
