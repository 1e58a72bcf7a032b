/*
 * Builds a save-slot screen with three panels, A, B and C. Each panel shows that slot's coins,
 * gems, campaign and endless stars and hero count, plus a button to enter the slot and a trashcan
 * to delete it. Building the screen moves MGLocalStorage's current slot through 0, 1 and 2 to read
 * each slot's data, and it can wipe all three slots after a version change. Entering a slot
 * selects it, loads or seeds its data, then opens level select or the story intro. A cloud popup
 * runs save and restore flows: each sends a CALVAVEX_Cloud.Load request with a callback while a
 * coroutine waits up to ten seconds, and blockUiButtonsCloud blocks repeat presses in the
 * meantime.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The panels are rebuilt from storage each time the screen opens, so delete and cloud actions
/// close and reopen the screen to refresh what it shows.
/// </summary>
public class UI_Screen_SaveSlot : UI_Screen_BaseOTTTDMenuScreen
{

	/// <summary>
	/// Slot index chosen by a trashcan and used by confirmDelete. deleteSlot overwrites it whenever
	/// it gets an index above -1, so the version wipe in createScreenArrangement leaves it at 2.
	/// </summary>
	private int _pendingSlotForDelete = 0;
	
	//CLOUD SAVE 
	private string id_cloud_save_new = System.String.Empty;
	/// <summary>
	/// Only one spinner exists at a time, because CreateSpinner destroys any existing one first;
	/// the cloud callbacks and handlers destroy it when they finish.
	/// </summary>
	MGBaseObject _spinner;
	/// <summary>
	/// Set to true between a cloud load request and its callback or timeout; every cloud button
	/// handler returns early while it is set.
	/// </summary>
	bool blockUiButtonsCloud = false;
	/// <summary>
	/// Not null while the cloud popup is open; goBackHandler checks it to close the popup instead
	/// of leaving the screen.
	/// </summary>
	private UIO_SlicedPanel _boxCloud = null;
	
	
	/// <summary>
	/// Resets the lost and endless flags, then lays out the cloud button, the three slot panels and
	/// their transitions.
	/// </summary>
	protected override void createScreenArrangement()
	{
		//reset variables
		GE_GameData.lastLevelLost = false;
		GE_GameData.lastLevelEndless = false;
		GE_Main.instance.SetEndless(false);

		//create standard base screen elements
		createBaseElementsWithScreenTitle("SELECT GAME");

		//Cloud
		blockUiButtonsCloud = false;
		MGBaseObject btnCloud = createSpriteNamed("gBtnCloud");
		btnCloud.transform.parent = baseElementContainer.transform;
		btnCloud.x = rightBorder - btnCloud.w2 - _paddingSide;
		btnCloud.y = _btnBack.y;
		btnCloud.z = -25;
		setObjectInteraction(btnCloud, MGUIInteraction.interactionPhase.all, OnBtnCloudPress);	
		// The button is hidden when cloud saving is unavailable, but its interaction is still
		// registered.
		btnCloud.visible = CALVAVEX_Cloud.IsAvailable();

		// Unless the global "alwaysKeepData" is 1, a stored game version below
		// GE_GameData.minumDataVersion wipes all three slots. Because the stored version defaults
		// to 0, a first launch also wipes the slots whenever the minimum is above 0.
		if (MGLocalStorage.getGlobalFloat("alwaysKeepData", 0) != 1)
		{
			//If verion number has soft updated, clear minimum version number data
			if (MGLocalStorage.getGlobalFloat("gameVersion", 0) < GE_GameData.minumDataVersion)
			{
				deleteSlot(0);
				deleteSlot(1);
				deleteSlot(2);
			}
		}
		// Storing the current version means the wipe runs only once per upgrade.
		MGLocalStorage.setGlobalFloat("gameVersion", GE_GameData.game_version);

		//panels
		UIO_SlicedPanel[] panels = new UIO_SlicedPanel[3];
		// Slot A sits against the left border with padding, B is centred at lx 0 and C sits
		// against the right border; B and C copy A's size and vertical position.
		panels[0] = createCustomObject<UIO_SlicedPanel>("frameA");
		panels[0].initObject("gFrameWithTitle", "SLOT: A", GetPanelThirdWidth(), GetFullPanelHeight(), OTTTDAssets.gcol_btnBlue, 0, 0, String.Empty);
		panels[0].lx = leftBorder + panels[0].w2 + _paddingSide;
		panels[0].ly = bottomBorder + panels[0].h2 + _paddingVertical;
        //
        panels[1] = createCustomObject<UIO_SlicedPanel>("frameB");
        panels[1].initObject("gFrameWithTitle", "SLOT: B", panels[0].w, panels[0].h, OTTTDAssets.gcol_btnBlue, 0, 0, String.Empty);
		panels[1].lx = 0;
		panels[1].ly = panels[0].ly;
		//
		panels[2] = createCustomObject<UIO_SlicedPanel>("frameC");
        panels[2].initObject("gFrameWithTitle", "SLOT: C", panels[0].w, panels[0].h, OTTTDAssets.gcol_btnBlue, 0, 0, String.Empty);
		panels[2].lx = rightBorder - panels[0].w2 - _paddingSide;
		panels[2].ly = panels[0].ly;

		string btnLabel = String.Empty;
		Color btnColor = OTTTDAssets.gcol_btnBlue;
		
		//buttons
		MGBaseObject[] buttons = new MGBaseObject[3];
		// Info rows stack down from the bottom of the title, so row n sits at title bottom minus
		// 55 times n.
		float rowHeight = 55;
		//
		int campPossibles = GE_GameData.getCampaignLevels().Count * 3;
		int endPossibles = GE_GameData.getEndlessLevels().Count * 3;
		//		
		for (int i=0; i<3; i++)
		{
            ResetZStack(-1);

            // Switching the save slot makes the following MGLocalStorage and GE_GameData reads use
            // slot i, and loading the hero team here makes the hero row count this slot. After the
            // loop slot 2 stays selected, so proceed sets the slot again.
            MGLocalStorage.setSaveSlot(i);
            GE_GameData.dataLoad_heroTeam();
            
			if (MGLocalStorage.getInt("hasData", 0) == 1)
			{
				//create info rows
	            MGBaseObject coinRow = createInfoRow(panels[i], -panels[i].w2, panels[i].objTitle.lBorderBottom - rowHeight * 1,
	       									     "gCoinGoldIcon", MGLocalStorage.getInt("heroCoins", 0).ToString("#,##0"));

	            MGBaseObject gemRow = createInfoRow(panels[i], -panels[i].w2, panels[i].objTitle.lBorderBottom - rowHeight * 2,
	       									     "gGemIcon", MGLocalStorage.getInt("gems", 0).ToString("#,##0"));
				
			
				// Adds up each campaign level's record for this slot; the same variable is then
				// reset and reused for the endless total.
				int totalStars = 0;
				foreach (GE_LevelInfo lvl in GE_GameData.getCampaignLevels())
				{
					totalStars += GE_GameData.getCampaignLevelRecord(lvl.prefabName);
				}
	            MGBaseObject starRow = createInfoRow(panels[i], -panels[i].w2, panels[i].objTitle.lBorderBottom - rowHeight * 3,
	       									     "gRatingStar_f0002", string.Format("{0} / {1}", totalStars, campPossibles));
				
				totalStars = 0;
				foreach (GE_EndlessLevelInfo lvl in GE_GameData.getEndlessLevels())
				{
					totalStars += GE_GameData.getEndlessLevelRecord(lvl.prefabName);
				}
	            MGBaseObject starEndlessRow = createInfoRow(panels[i], -panels[i].w2, panels[i].objTitle.lBorderBottom - rowHeight * 4,
	       									     "gEndlessStar_f0002", string.Format("{0} / {1}", totalStars, endPossibles));
	       
	            // The hero count is shown against a fixed 7.
	            MGBaseObject manRow = createInfoRow(panels[i], -panels[i].w2, panels[i].objTitle.lBorderBottom - rowHeight * 5,
	       									     "gManIcon", string.Format("{0} / {1}", GE_GameData.getHeroTeam().Count, 7));



				coinRow.lz = gemRow.lz = starRow.lz = manRow.lz = -10;
				// Adds i to character code 65, 'A', so slot 2 gets the label "GAME C".
				btnLabel = "GAME " + (char)(65 + i);
                btnColor = OTTTDAssets.gcol_btnOrange;


				MGBaseObject trashcan = createSpriteNamed("gBtnTrashcan");
				trashcan.transform.parent = panels[i].transform;
				trashcan.lx = panels[i].w2 - trashcan.w2 - 10;
				trashcan.y = panels[i].objTitle.y;
				// Passing i as the interaction's intVal tells deleteSlotConfirm which slot to
				// delete.
				setObjectInteraction(trashcan, MGUIInteraction.interactionPhase.all, deleteSlotConfirm, OTTTDAssets.sfx.sfx_quit, 3, String.Empty, i);
				
			UI_Transition_Item.TemplatePanel(new GameObject[] 
			    {coinRow.gameObject, gemRow.gameObject, starRow.gameObject, starEndlessRow.gameObject, manRow.gameObject});
			}
			else
			{
				btnLabel = "EMPTY";
				btnColor = OTTTDAssets.gcol_btnBlue;
			}

	        MGBaseObject btn1 = createFittedLabeledRectangularBtn(btnLabel, btnColor, OTTTDAssets.gcol_btnTextLabelDarkBlue, 
	        																	panels[i], false, _innerPaddingSide * 2, 1.5f, OTTTDAssets.font_OTTTD_heading);
			btn1.lx = 0;
			btn1.y = panels[i].y - panels[i].h2 + btn1.h2 + _innerPaddingVertical;
			btn1.lz = -10;
			
			// The hit area covers the panel body but not its title strip. Example: panel height
			// 400 and title field 40 give a rect 280 high centred 60 below the panel centre, so it
			// spans from the panel bottom up to 80 above the centre and leaves the top 120 to the
			// title and trashcan.
			Rect r = new Rect();
			r.width = panels[i].w; 
			r.height = panels[i].h - panels[i].objTitle.fieldHeight * 3;
			r.center = new Vector2(panels[i].x, panels[i].y - panels[i].objTitle.fieldHeight * 1.5f);
			// intVal carries the slot index that proceed selects.
			setObjectInteraction(btn1, MGUIInteraction.interactionPhase.all, proceed, r, OTTTDAssets.sfx.sfx_uiPositive, String.Empty, i);

	        buttons[i] = btn1;
			
            UIO_StretchedPanel div = createCustomObject<UIO_StretchedPanel>("divider");
            div.initObject("gDividerHorThick", String.Empty, panels[i].w, OTTTDAssets.gcol_btnBlue, 0, 0, String.Empty);
            div.transform.parent=panels[i].transform;
            div.lx = 0;
            div.ly = btn1.lBorderTop + _innerPaddingVertical;
			MGMeshUtil.setMeshColorOnGameObject(div.gameObject, OTTTDAssets.gcol_btnBlue, false);
				
			UI_Transition_Item.TemplateButton(btn1.gameObject, MGLocalStorage.getInt("hasData", 0) == 1, 0.6f);
		}
		
		UI_Transition_Item.TemplatePanel(new GameObject[] {panels[0].gameObject, panels[1].gameObject, panels[2].gameObject});
		UI_Transition_Item.TemplatePanelContent(UI_Transition_Item.eDir.lt, new GameObject[] {panels[0].objTitle.transform.gameObject, panels[1].objTitle.transform.gameObject, panels[2].objTitle.transform.gameObject});

		btnCloud.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove();
		UI_Transition_Item.TemplateButton(btnCloud.gameObject, false, 0.6f);
	}			 

	/// <summary>
	/// Back closes an open confirmation popup first, then the cloud popup, and otherwise returns to
	/// the main menu. Each close gets a made-up "up" interaction with intVal 1, so the handler acts
	/// as on a normal button release.
	/// </summary>
	public override void goBackHandler()
	{
		if (_confirmationBox != null)
		{
			MGUIInteraction uii = new MGUIInteraction();
			uii.intVal = 1;
			uii.currentPhase = MGUIInteraction.interactionPhase.up;
			
			closeConfirmation(uii);
		}
		else if (_boxCloud!=null)
		{
			MGUIInteraction uiInteraction = new MGUIInteraction();
			uiInteraction.intVal = 1;
			uiInteraction.currentPhase = MGUIInteraction.interactionPhase.up;
			OnBtnCloudClosePress(uiInteraction);
		}
		else
		{
			UI_MenuSystem.instance.openUIScreen("mainMenu");
		}
	}
	
	//proceed to level select
	private void proceed(MGUIInteraction uiInteraction)
	{
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down)
		{
		}
		// On release, clears cached game data, selects the slot from intVal and loads its core
		// values before checking "hasData".
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			GE_GameData.clearListsAndDictionaries();
			
			//set slot
			MGLocalStorage.setSaveSlot(uiInteraction.intVal);

            GE_GameData.loadCoreValuesOnCurrentSlot();
			

			// A new slot is marked as used and given 10 gems; an existing slot loads its hero
			// team, weapons and armour.
			if (MGLocalStorage.getInt("hasData", 0) != 1)
			{
				MGLocalStorage.setInt("hasData", 1);
				
				GE_GameData.setGems(10);
			
			}
			else //has data
			{
				GE_GameData.dataLoad_heroTeam();
				GE_GameData.dataLoad_wpnInventory();
				GE_GameData.dataLoad_armourInventory();
			}

			//proceed
			if (MGLocalStorage.getInt("hasplayedIntro", 0) == 1 && GE_GameData.getHeroTeam().Count > 0)
			{
                UI_MenuSystem.instance.openUIScreen("levelSelect");
			}
			else
			{
				//first time, play intro
				MGLocalStorage.setInt("hasplayedIntro", 1);
				UI_Screen_StoryIntro.isReplay = false;
                UI_MenuSystem.instance.openUIScreen("storyIntro");
			}

			//tracking
			string[] slots = new string[] {"Game A", "Game B", "Game C"};
			// intVal is 0 to 2 here, matching the three names.
			CALVAVEX_Tracking.Event ("UI", "Select", slots[uiInteraction.intVal]);
		}
	}
	
	//delete slot information
	private void deleteSlotConfirm(MGUIInteraction uiInteraction)
	{
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down)
		{
		}
		// Stores the slot first, because confirmDelete reads _pendingSlotForDelete and gets no
		// slot from the popup.
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			_pendingSlotForDelete = uiInteraction.intVal;
			createConfirmationPopup("CONFIRM DELETE", "All hero coins and gems will be lost (Including all purchases)", "DELETE", confirmDelete, "CANCEL");
		}	
		
	}

	/// <summary>
	/// Places the spinner at z -480, further along the z axis than the cloud popup's -400, and
	/// gives it a spinning component.
	/// </summary>
	private void CreateSpinner()
	{
		if (_spinner != null)
			_spinner.destruct();
		
		_spinner = createSpriteNamed("gIapSpinner");
		_spinner.transform.parent = this.gameObject.transform;
		_spinner.z = -480;
		
		_spinner.gameObject.AddComponent<CmpUiFxSpin>();
	}

	
	/// <summary>
	/// On release, and only when not blocked, rebuilds the cloud popup, destroying any earlier one,
	/// with save, restore and close buttons.
	/// </summary>
	public virtual void OnBtnCloudPress(MGUIInteraction uiInteraction)
	{
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down)
		{
		}
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			if (blockUiButtonsCloud)
				return;

			if (_boxCloud!=null)
				_boxCloud.destruct();

			blockUiButtonsCloud = false;
			
			_boxCloud = createCustomObject<UIO_SlicedPanel>("Cloud Save Popup");
			_boxCloud.initObject("gFrameWithTitle", "CLOUD DATA", 450, 250, OTTTDAssets.gcol_btnBlue, 0, 0, OTTTDAssets.font_OTTTD_heading);
			_boxCloud.centerTextHorizontally();
			_boxCloud.x = 0;
			_boxCloud.y = 0;
			_boxCloud.z = -400;
			
			CreatePanelUnderlay(_boxCloud, OTTTDAssets.gcol_deepBlue, OTTTDAssets.gcol_btnBlue);
			
			MGBaseObject btnCloudSave = createFittedLabeledRectangularBtn("SAVE TO CLOUD", OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue, _boxCloud, false, 30, 1f);
			btnCloudSave.transform.parent = _boxCloud.transform;
			btnCloudSave.lx = 0;
			btnCloudSave.ly = 0;
			btnCloudSave.lz = -50;
			setObjectInteraction(btnCloudSave, MGUIInteraction.interactionPhase.all, CloudSave_1_OnBtnSave);	
			
			MGBaseObject btnCloudLoad = createFittedLabeledRectangularBtn("RESTORE FROM CLOUD", OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue, _boxCloud, false, 30, 1f);
			btnCloudLoad.transform.parent = _boxCloud.transform;
			btnCloudLoad.lx = 0;
			// The restore button sits 16 units above the popup's bottom edge, and the save button
			// sits at its centre.
			btnCloudLoad.ly = -_boxCloud.h2 + btnCloudLoad.h2 + 16;
			btnCloudLoad.lz = -50;
			setObjectInteraction(btnCloudLoad, MGUIInteraction.interactionPhase.all, CloudLoad_1_OnBtnLoad);	
			
			MGBaseObject btnClose = createSpriteNamed("gBtnClose");
			btnClose.transform.parent = _boxCloud.transform;
			btnClose.x = _boxCloud.borderRight - btnClose.w2;
			btnClose.y = _boxCloud.borderTop - btnClose.h2;
			btnClose.lz = -1;
			setObjectInteraction(btnClose, MGUIInteraction.interactionPhase.all, OnBtnCloudClosePress, OTTTDAssets.sfx.sfx_uiNegative, 2, String.Empty, 1);
			
			CALVAVEX_Tracking.Event ("UI", "Open", "Cloud");

			UI_Transition_Item.TemplatePanelPopup(new GameObject[] {_boxCloud.gameObject});
			UI_Transition_Item.TemplateButton(btnCloudSave.gameObject, true, 0.3f);
			UI_Transition_Item.TemplateButton(btnCloudLoad.gameObject, true, 0.4f);
			UI_Transition_Item.TemplateTextSlide(_boxCloud.objTitle.transform);
			UI_Transition_Item.Trigger(_boxCloud.gameObject, UI_Transition_Item.eTriggerType.intro);

		}	
		
	}

	/// <summary>
	/// Turns off the mask-layer camera object, stores the sound and music settings globally,
	/// applies the music volume, then destroys the popup. Clearing _boxCloud afterwards sends the
	/// next back press to the main-menu branch.
	/// </summary>
	public void OnBtnCloudClosePress(MGUIInteraction uiInteraction)
	{
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			if (blockUiButtonsCloud)
				return;

			UI_MenuSystem.instance.uiCam_maskLayers.gameObject.SetActive(false);

			//needs global listeners
			MGLocalStorage.setGlobalFloat("settingsStored", 1);
			MGLocalStorage.setGlobalFloat("soundOn", MGSoundManager.instance._audioSoundOn ? 1 : 0);
			MGLocalStorage.setGlobalFloat("musicVolume", MGSoundManager.instance._audioMusicVolume);
			//update music listener
			MGSoundManager.instance.ChangeMusicVolume();

			_boxCloud.destruct();
			_boxCloud = null;
		}
	}

	/// <summary>
	/// Reopening the screen makes the panels reread the slot data after a restore.
	/// </summary>
	void OnCloudDataLoaded()
	{
		if (_spinner!=null)
		{
			_spinner.destruct();
		}

		UI_MenuSystem.instance.openUIScreen("saveSlot");
	}
	
	/// <summary>
	/// Set by the cloud load callbacks and cleared when their watchdog coroutines start.
	/// </summary>
	bool isCloudDataLoaded_SaveCall = false;
	bool isCloudDataLoaded_LoadCall = false;
	
	/// <summary>
	/// Save step 1. The coroutine is started before Load, and its first part runs at once, so it
	/// clears the flag before the callback can set it. Starting it by name lets StopCoroutine stop
	/// it by the same name.
	/// </summary>
	public void CloudSave_1_OnBtnSave(MGUIInteraction uiInteraction)
	{
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			if (blockUiButtonsCloud)
				return;

			CALVAVEX_Tracking.Event ("UI", "Select", "Cloud - Save");

			CreateSpinner();

			blockUiButtonsCloud = true;
			StartCoroutine("eCheckIfCloudIsLoaded_SaveCall");
			CALVAVEX_Cloud.Load(CloudSave_2_OnInitialDataLoaded);

		}	

	}
	
	/// <summary>
	/// Save step 2. Reads the stored "cloudTimeStamp" id, makes a new id from the current time and
	/// computes how much time lies between them. With no stored id it saves at once; otherwise it
	/// asks first, and cancelling only records a tracking event.
	/// </summary>
	private void CloudSave_2_OnInitialDataLoaded()
	{
		if (_spinner!=null)
		{
			_spinner.destruct();
		}

		Debug.Log("!!! Cloud was loaded for Save");
		isCloudDataLoaded_SaveCall = true;

		System.String id_cloud_save = CALVAVEX_Cloud.Get("cloudTimeStamp", System.String.Empty);
		
		// The id is kept in a field because CloudSave_3_OnClickConfirmSave gets only the popup's
		// int.
		id_cloud_save_new = GenerateCloudId();


		DateTime dtFromOldId = GetDateTimeFromId(id_cloud_save);
		DateTime dtFrom = GetDateTimeFromId(id_cloud_save_new);
		TimeSpan ts = dtFrom.Subtract(dtFromOldId);
		if (id_cloud_save == System.String.Empty)
		{
			CloudSave_3_OnClickConfirmSave();
		}
		else
		{
			createConfirmationPopup("OVERWRITE CLOUD SAVE?", "This will overwrite a Cloud Save from " + this.FormatTimeSpan(ts) + " ago.", "OK", CloudSave_3_OnClickConfirmSave, "CANCEL", (int val) => {
				CALVAVEX_Tracking.Event ("UI", "Select", "Cloud - Save - Cancel");

			});

		}

	}

	/// <summary>
	/// Checks the flag up to 10 times, one second apart, so a reply has about ten seconds to
	/// arrive. A reply ends the wait and clears the block; on timeout it records an event and shows
	/// an error popup whose OK reopens the screen.
	/// </summary>
	public IEnumerator eCheckIfCloudIsLoaded_SaveCall()
	{
		isCloudDataLoaded_SaveCall = false;
		
		const int maxCheckCount = 10;
		for (int i=0; i<maxCheckCount; i++)
		{
			if (isCloudDataLoaded_SaveCall)
			{
				blockUiButtonsCloud = false;
				StopCoroutine("eCheckIfCloudIsLoaded_SaveCall");
				break;
			}
			yield return new WaitForSeconds(1);
		}

		if (isCloudDataLoaded_SaveCall == false)
		{
			CALVAVEX_Tracking.Event ("UI", "Connect", "Cloud - Timeout");

			createConfirmationPopup("ERROR", "CONNECTION TIMED OUT", "OK", CloudSave_3_OnClickOkSaveSuccess, System.String.Empty);
			blockUiButtonsCloud = false;
		}
	}

	/// <summary>
	/// Writes the local data to the cloud under the id from step 2, then shows the result popup
	/// through a coroutine after 0.1 seconds.
	/// </summary>
	public void CloudSave_3_OnClickConfirmSave(int retrunVal = -1)
	{
		CALVAVEX_Tracking.Event ("UI", "Select", "Cloud - Save - Replace");

		CreateSpinner();

		blockUiButtonsCloud = false;
		MGLocalStorage.SaveToCloud(id_cloud_save_new);
		
		Debug.Log("%$^* SAVE SUCCESS");			

		StartCoroutine("eCloudSave_3_OnClickConfirmSave");
	}
	
	public IEnumerator eCloudSave_3_OnClickConfirmSave()
	{
		yield return new WaitForSeconds(0.1f);
		createConfirmationPopup("CLOUD SAVE", "SAVE SUCCESSFUL", "OK", CloudSave_3_OnClickOkSaveSuccess, System.String.Empty);
		
		blockUiButtonsCloud = false;
	}
	
	
	
	/// <summary>
	/// Removes the spinner, clears the block and reopens the screen; the two timeout popups use
	/// this handler too.
	/// </summary>
	public void CloudSave_3_OnClickOkSaveSuccess(int arg)
	{
		if (_spinner!=null)
		{
			_spinner.destruct();
		}

		blockUiButtonsCloud = false;
		UI_MenuSystem.instance.openUIScreen("saveSlot");
	}



	
	/// <summary>
	/// Restore step 1, in the same order as the save flow and for the same reason.
	/// </summary>
	public void CloudLoad_1_OnBtnLoad(MGUIInteraction uiInteraction)
	{
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			if (blockUiButtonsCloud)
				return;

			CALVAVEX_Tracking.Event ("UI", "Select", "Cloud - Restore");

			CreateSpinner();

			blockUiButtonsCloud = true;
			StartCoroutine("eCheckIfCloudIsLoaded_LoadCall");
			CALVAVEX_Cloud.Load(CloudLoad_2_OnInitialDataLoaded);
		}	
		
	}
	
	/// <summary>
	/// Restore step 2. The age is measured against the current local time. An empty id shows a
	/// popup saying there are no saves; otherwise a warning asks before replacing.
	/// </summary>
	private void CloudLoad_2_OnInitialDataLoaded()
	{
		if (_spinner!=null)
		{
			_spinner.destruct();
		}

		Debug.Log("!!! Cloud was loaded for Load");
		isCloudDataLoaded_LoadCall = true;

		System.String cloudSaveId = CALVAVEX_Cloud.Get("cloudTimeStamp", System.String.Empty);
		Debug.Log("\t\tCALVAVEX_Cloud.Get<string>(\"cloudTimeStamp\",\"\") = >"+cloudSaveId+"<");

		// An id with no space, such as an empty one, gives the fixed fallback date from
		// GetDateTimeFromId.
		DateTime dtFrom = GetDateTimeFromId(cloudSaveId);
		DateTime dtNow = DateTime.Now;
		TimeSpan ts = dtNow.Subtract(dtFrom);


		if (cloudSaveId == System.String.Empty)
		{
			createConfirmationPopup("NO CLOUD SAVES", "You have no cloud saves to restore.", "OK", CloudLoad_2_OnClickOkNoRestore, System.String.Empty);
		}
		else
		{
			createConfirmationPopup("WARNING!", "You will overwrite your current game state with a cloud save from " + this.FormatTimeSpan(ts) + " ago. Are you sure?", "REPLACE", CloudLoad_3_OnClickConfirmLoad, "CANCEL", (int val) => {
				CALVAVEX_Tracking.Event ("UI", "Select", "Cloud - Restore - Cancel");
			});
		}
		
	}
	
	public void CloudLoad_2_OnClickOkNoRestore(int arg)
	{

	}
	
	/// <summary>
	/// Same timing as the save watchdog, except that it also removes the spinner once the reply
	/// arrives or the wait times out.
	/// </summary>
	public IEnumerator eCheckIfCloudIsLoaded_LoadCall()
	{
		isCloudDataLoaded_LoadCall = false;
		
		const int maxCheckCount = 10;
		for (int i=0; i<maxCheckCount; i++)
		{
			if (isCloudDataLoaded_LoadCall)
			{
				blockUiButtonsCloud = false;
				StopCoroutine("eCheckIfCloudIsLoaded_LoadCall");

				if (_spinner!=null)
				{
					_spinner.destruct();
				}

				break;
			}
			yield return new WaitForSeconds(1);
		}
		
		if (isCloudDataLoaded_LoadCall == false)
		{
			CALVAVEX_Tracking.Event ("UI", "Connect", "Cloud - Timeout");

			if (_spinner!=null)
			{
				_spinner.destruct();
			}

			createConfirmationPopup("ERROR", "CONNECTION TIMED OUT", "OK", CloudSave_3_OnClickOkSaveSuccess, System.String.Empty);
			blockUiButtonsCloud = false;
		}
	}
	
	/// <summary>
	/// OnCloudDataLoaded runs when the restore finishes and rebuilds this screen.
	/// </summary>
	public void CloudLoad_3_OnClickConfirmLoad(int retrunVal = -1)
	{
		CALVAVEX_Tracking.Event ("UI", "Select", "Cloud - Restore - Replace");

		MGLocalStorage.LoadFromCloud(OnCloudDataLoaded);

	}


	
	/// <summary>
	/// Local time in "Year.Month.Day Hour:Minute:Second" with no zero padding, so month 3, day 5 at
	/// 09:07:03 gives "Y.3.5 9:7:3", where Y is the year.
	/// </summary>
	public String GenerateCloudId()
	{
		DateTime now = System.DateTime.Now;
		
		String dtFormatted = now.Year + "." + now.Month + "." + now.Day + " "  
			+ now.Hour + ":" + now.Minute + ":" + now.Second;
		
		return dtFormatted;
	}
	
	/// <summary>
	/// Reverses GenerateCloudId by splitting at the space, the dots and the colons. Input without a
	/// space returns a fixed old date. Int32.Parse throws on non-numeric parts, and indexing throws
	/// if there are too few parts.
	/// </summary>
	public DateTime GetDateTimeFromId(String cloudId)
	{
		DateTime dt = new DateTime();
		if (cloudId.Contains(" "))
		{
			String[] parts = cloudId.Split(' ');
			String[] partDate = parts[0].Split('.');
			String[] partTime = parts[1].Split(':');
			
			int year = System.Int32.Parse(partDate[0]);
			int month = System.Int32.Parse(partDate[1]);
			int day = System.Int32.Parse(partDate[2]);
			
			int hour = System.Int32.Parse(partTime[0]);
			int minute = System.Int32.Parse(partTime[1]);
			int second = System.Int32.Parse(partTime[2]);
			
			dt = new DateTime(year, month, day, hour, minute, second);
		}
		else
		{
			dt = new DateTime(2013, 1, 1);//Force a date in the far past
		}
		return dt;
	}
	
	/// <summary>
	/// Uses only the largest non-zero unit among days, hours and minutes, and otherwise seconds.
	/// Example: 1 day 5 hours gives "1 day", and 2 hours 30 minutes gives "2 hours".
	/// </summary>
	public String FormatTimeSpan(TimeSpan timeSpan)
	{
		String prettyFormat = System.String.Empty;
		
		if (timeSpan.Days > 0)
		{
			if (Mathf.Abs(timeSpan.Days) == 1)
			{
				prettyFormat = Mathf.Abs(timeSpan.Days) + " day";
			}
			else
			{
				prettyFormat = Mathf.Abs(timeSpan.Days) + " days";
			}
		}
		else if (Mathf.Abs(timeSpan.Hours) > 0)
		{
			if (Mathf.Abs(timeSpan.Hours) == 1)
			{
				prettyFormat = Mathf.Abs(timeSpan.Hours) + " hour";
			}
			else
			{
				prettyFormat = Mathf.Abs(timeSpan.Hours) + " hours";
			}
		}
		else if (Mathf.Abs(timeSpan.Minutes) > 0)
		{
			if (Mathf.Abs(timeSpan.Minutes) == 1)
			{
				prettyFormat = Mathf.Abs(timeSpan.Minutes) + " minute";
			}
			else
			{
				prettyFormat = Mathf.Abs(timeSpan.Minutes) + " minutes";
			}
		}
		else
		{
			prettyFormat = Mathf.Abs(timeSpan.Seconds) + " seconds";
		}
		
		return prettyFormat;
	}
	



	/// <summary>
	/// Called by the delete popup. Deletes the pending slot, records the event only for indexes 0
	/// to 2, then closes and reopens the screen so the panel shows EMPTY.
	/// </summary>
	public void confirmDelete(int val=-1)
	{
		deleteSlot(_pendingSlotForDelete);
		
		//tracking
		if (_pendingSlotForDelete != -1 && _pendingSlotForDelete < 3)
		{
			string[] slots = new string[] {"Game A", "Game B", "Game C"};
			CALVAVEX_Tracking.Event ("UI", "Delete", slots[_pendingSlotForDelete]);
		}
		
		closeScreen();
		openScreen();			
		
	}
	
	

	/// <summary>
	/// The default of -1 reuses _pendingSlotForDelete. It selects the slot and deletes it, then,
	/// with that slot still current, resets coins, gems, heroes, inventory, notifications, revives
	/// and every level record to starting values. Setting "hasData" to 0 makes the panel show
	/// EMPTY.
	/// </summary>
	public void deleteSlot(int val=-1)
	{
		GE_GameData.clearListsAndDictionaries();

		if (val > -1)
			_pendingSlotForDelete = val;
		
		Debug.Log("_pendingSlotForDelete: "+_pendingSlotForDelete);
		MGLocalStorage.setSaveSlot(_pendingSlotForDelete);
		MGLocalStorage.deleteCurrentSlot();
		
		GE_GameData.setTechLevel(0);
		GE_GameData.setHeroSlotsUnlocked(0);
		
		GE_GameData.setHeroCoins(0);
		GE_GameData.setGems(0);

		GE_Main.instance.setLevelNum(1);
		
		GE_GameData.setActiveHeroSlot1(-1);
		GE_GameData.setActiveHeroSlot2(-1);
		GE_GameData.setActiveHeroSlot3(-1);
		
		
		
		GE_GameData.wipeHeroTeam();
		GE_GameData.wipeWpnInventory();
		GE_GameData.wipeArmourToInventory();
		GE_GameData.resetWeaponsNotified();
		GE_GameData.resetSkillsNotified();
		
		GE_GameData.resetFreeRevivesUsed();
		
		MGLocalStorage.setInt("hasData", 0);
		MGLocalStorage.setInt("unlockOverride", 0);
			
		foreach (GE_LevelInfo lvl in GE_GameData.getCampaignLevels())
		{
			GE_GameData.setCampaignLevelRecord(lvl.prefabName, 0);
		}
	
		foreach (GE_EndlessLevelInfo lvl in GE_GameData.getEndlessLevels())
		{
			GE_GameData.setEndlessLevelRecord(lvl.prefabName, 0);
			GE_GameData.setEndlessLevelHighscore(lvl.prefabName, 0);
			GE_GameData.setEndlessLevelBestWave(lvl.prefabName, 0);
		}

	}
	
	/// <summary>
	/// Deletes all three slots, then PlayerPrefs.DeleteAll removes every Unity PlayerPrefs key,
	/// global ones included, before the screen is rebuilt.
	/// </summary>
	private void clearAll(MGUIInteraction uiInteraction)
	{
		GE_GameData.clearListsAndDictionaries();

		MGLocalStorage.setSaveSlot(0);
		MGLocalStorage.deleteCurrentSlot();

		MGLocalStorage.setSaveSlot(1);
		MGLocalStorage.deleteCurrentSlot();

		MGLocalStorage.setSaveSlot(2);
		MGLocalStorage.deleteCurrentSlot();
		
		PlayerPrefs.DeleteAll();

		closeScreen();
		openScreen();			
	}
	
	

	
	//override
	public override void Update()
	{
        base.Update();
	}


	//info row: icon on the left, value on the right, divider below
	public MGBaseObject createInfoRow(MGBaseObject parentObj, float baseLX, float baseLY, string icon, string itemVal, float inWidthOverride = 0)
	{
		// The row width is the parent's width unless a non-zero override is passed.
		float rowWidth = parentObj.w;
		if (inWidthOverride != 0)
			rowWidth = inWidthOverride;

		MGSpriteString valueLabel = createCustomObject<MGSpriteString>("statItemRow");
		valueLabel.transform.parent = parentObj.transform;
		valueLabel.alignment = MGSpriteString.stringAlignment.right;
		valueLabel.setString(itemVal, OTTTDAssets.font_OTTTD_heading, Color.white, true);
		// The value is right-aligned 10 units inside the row's right edge, while the icon sits 30
		// units right of the parent's left border.
		valueLabel.lx = rowWidth / 2 - 10;
		valueLabel.ly = baseLY;

		MGBaseObject iconSprite = createSpriteNamed(icon);
		// The icon is a child of the label, so it moves with the label.
		iconSprite.transform.parent = valueLabel.transform;
		iconSprite.x = parentObj.borderLeft + 30;
		iconSprite.y = valueLabel.y;

		UIO_StretchedPanel divider = createCustomObject<UIO_StretchedPanel>("Bottom Divider");
		divider.transform.parent = parentObj.transform;
		divider.initObject("gDividerHorThick", String.Empty, rowWidth, OTTTDAssets.gcol_btnBlue, 0, 0, String.Empty);
		divider.x = parentObj.x;
		// The divider sits 12.5 units below the label's bottom edge.
		divider.y = valueLabel.borderBottom - 12.5f;

		// The label is returned so callers can set its depth and transitions; the icon is its
		// child, while the divider is parented to the row's parent object.
		return valueLabel;
	}

}
