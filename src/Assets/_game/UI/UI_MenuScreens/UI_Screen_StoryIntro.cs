/*
 * Runs the story intro as a timed sequence. Update adds frame time to a counter and, as the
 * counter passes fixed thresholds, calls setContentForStage once per stage. A tap anywhere reveals
 * a skip button. Skip, or the back handler, jumps the counter past the last threshold. The final
 * stage opens either the level select or the new-team-member screen and switches to menu music.
 */
using UnityEngine;

public class UI_Screen_StoryIntro : UI_Screen_BaseOTTTDMenuScreen
{
	/// <summary>
	/// Read only at the final stage: true goes to levelSelect, false goes to newTeamMember with the
	/// engineer unlock pending.
	/// </summary>
	public static bool isReplay = false;
	private MGSpriteString _mainCopy;
	private MGBaseObject _btnSkip;

	private float _introSeq = 0f;
	private float _stage1, _stage2, _stage3, _stage4, _stage5;
	private bool _runningSequence = true;

	/// <summary>
	/// The last stage handled. -1 matches no threshold, so the first stage always runs.
	/// </summary>
	private float _currentStage = -1f;
	
	protected override void createScreenArrangement()
	{
		UI_MenuSystem.instance.DestructBG (true);
		
		_introSeq = 0f;
		_runningSequence = true;
		_currentStage = -1f;
		
		float pointer = 0f;
		// Chained sums give thresholds of 5, 9 and 13 seconds; stage 4 is fixed at 23.5, and stage
		// 5 follows 0.1 later.
		_stage1 = pointer = pointer + 5f;
		_stage2 = pointer = pointer +4f;
		_stage3 = pointer = pointer +4f;
		
		_stage4 = 23.5f;
		_stage5 = _stage4+0.1f;
		
		_mainCopy = createCustomObject<MGSpriteString>("mainCopy");
		_mainCopy.lx = leftBorder+100;
		_mainCopy.lineWidth = MGDeviceData.ratioAdjustedBaseWidth()-200;
		
		// create a big invisble button to capture user taps
		MGBaseObject inputField = createCustomObject<MGBaseObject>("BG");
		inputField.transform.parent = this.transform;
		inputField.LPZ();
		inputField.z = -1f;
		
		Rect iFieldRect = new Rect();
		iFieldRect.width = width;
		iFieldRect.height = height;
		// A screen-sized hit rect centred on the full-screen input object, so a tap anywhere
		// reaches showSkip.
		iFieldRect.center = inputField.transform.position;
		
		setObjectInteraction(inputField, MGUIInteraction.interactionPhase.all, showSkip, iFieldRect);
		
		// create text label and associate button behavior
		_btnSkip = createLabeledRectangularBtn("SKIP", OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue, false, 1f, 1f);
		_btnSkip.lx = rightBorder - _btnSkip.w2 - 10f;
		_btnSkip.ly = bottomBorder + _btnSkip.h2 + 10f;
		_btnSkip.gameObject.SetActive(false);
		setObjectInteraction(_btnSkip, MGUIInteraction.interactionPhase.all, skipIntro, OTTTDAssets.sfx.sfx_uiNegative, 1.5f);
		
		// create custom object (put any special intro here)
		createObjectFromPrefab(OTTTDAssets.instance.gameIntro);

		MGSoundManager.instance.setMusic("music_intro", false);
	}

	private void showSkip(MGUIInteraction uiInteraction)
	{
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) 
		{
		}
		// The skip button appears on the first release; later taps leave it alone.
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) 
		{
			if (!_btnSkip.gameObject.activeSelf)
			{
				_btnSkip.gameObject.SetActive (true);
				UI_Transition_Item.TemplateButton (_btnSkip.gameObject, false, 0.6f);
				UI_Transition_Item.Trigger (_btnSkip.gameObject, UI_Transition_Item.eTriggerType.intro);
			}
		}
	}

	private void skipIntro(MGUIInteraction uiInteraction)
	{
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {}
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) 
		{
			// 23.5 + 1 = 24.5, so the next Update takes the >= _stage4 branch and finishes the
			// intro.
			_introSeq = _stage4+1f;
		}
	}
	
	private void setContentForStage(float inStage)
	{
		if (_currentStage == inStage) return;
		
		if (inStage == _stage1)
		{
		}
		
		if (inStage == _stage2)
		{
		}
		
		if (inStage == _stage3)
		{
		}
		
		if (inStage == _stage4)
		{
		}
		
		if (inStage == _stage5)
		{
			LeaveThisArea();

			if (isReplay) {
				UI_MenuSystem.instance.openUIScreen ("levelSelect");
			} else {
				UI_Screen_NewTeamMember.SetPendingUnlock(GE_HeroDataFile.ENUM_HeroClass.engineer);
				UI_MenuSystem.instance.openUIScreen ("newTeamMember");
			}
			MGSoundManager.instance.setMusic("music_menu", true);	
		}
		
		
		_currentStage = inStage;
	}
	
	private void LeaveThisArea()
	{
	}
	
	public override void goBackHandler()
	{
		// go back should be like pressing skip in this case
		MGUIInteraction fakeUIEvent = new MGUIInteraction();
		fakeUIEvent.currentPhase = MGUIInteraction.interactionPhase.up;
		skipIntro (fakeUIEvent);
		
	}
	
	public override void Update()
	{
		base.Update ();

		// Each interval maps to the stage that ends it. Clearing _runningSequence after stage 5
		// stops the counter, so the screen switch happens only once.
		if (_screenOpen && _runningSequence)
		{
			_introSeq += MGTime.deltaTime;
			
			if (_introSeq < _stage1)
			{
				setContentForStage(_stage1);
			}
			if (_introSeq >= _stage1 && _introSeq < _stage2)
			{
				setContentForStage(_stage2);
			}
			if (_introSeq >= _stage2 && _introSeq < _stage3)
			{
				setContentForStage(_stage3);
			}
			if (_introSeq >= _stage3 && _introSeq < _stage4)
			{
				setContentForStage(_stage4);
			}
			if (_introSeq >= _stage4)
			{
				setContentForStage(_stage5);
				_runningSequence = false;
			}
		}
	}
}
