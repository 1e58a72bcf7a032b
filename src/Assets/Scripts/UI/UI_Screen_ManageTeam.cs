/*
 * Drives the team-management menu, which has four views: a 3x3 grid for choosing or recruiting
 * heroes, an inspector showing one hero's 3D model, stats and four-slot loadout, a 4x4 skill tree
 * per class with an information panel, and a scrolling masked list for abilities and the weapon
 * and armour shops. createScreenArrangement reads the shared custom-input string to decide which
 * view to build first. The grid, inspector and skill-tree builders each tear down the current view
 * through clearSubSectionItems before creating their own objects. The backFunction field is
 * rewritten by those builders, and goBackHandler uses it to decide where the back button leads.
 * Purchases, equips and skill changes write into the inspected hero's data file, save through
 * GE_GameData and then rebuild the view. List scrolling comes from handleMoved and
 * handleMouseWheel, which set a speed that Update applies and damps every frame.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using ASTC;

/// <summary>
/// Most interaction handlers in this class act only on the 'up' phase of an MGUIInteraction and
/// leave the 'down' branch empty, so a control fires on release.
/// </summary>
public class UI_Screen_ManageTeam : UI_Screen_BaseOTTTDMenuScreen {
	#region Public Properties
	

	/// <summary>
	/// Chooses what buildHeroSelectorGrid puts in its nine cells. teamSelect reads team slots 0 to
	/// 8 and shows a lock on empty slots. heroRecruit rolls a new random hero for every cell.
	/// </summary>
	public enum ENUM_GridType {
		teamSelect,
		heroRecruit
	}
	
	/// <summary>
	/// Stored in currentScreen. addMoney reads it to decide which view to restore when the screen
	/// is opened again after the currency flow.
	/// </summary>
	public enum ENUM_CurrentScreen {
		heroSelect,
		inspectHero,
		skills
	}
	
	/// <summary>
	/// Passed to buildItemList and createListItem. Only ability, weaponShop and armourShop add
	/// entries in buildItemList; locked is used by createLockedItem.
	/// </summary>
	public enum ENUM_ItemListType {
		armourInventory,
		armourShop,
		weaponInventory,
		weaponShop,
		ability,
		locked
	}
	
	/// <summary>
	/// Stored in backFunction and acted on by goBackHandler. Several builders overwrite it, so only
	/// the value written last before the back press counts.
	/// </summary>
	public enum ENUM_BackFunction {
		backToHeroSelector,
		backToHeroView,
		toMissionView,
		toLevelSelect
	}
	#endregion
	
	#region Private Variables
	/// <summary>
	/// Set in init and exposed through the instance property. The static createStatItemRow creates
	/// all its objects through it.
	/// </summary>
	private static UI_Screen_ManageTeam _instance;
	
	/// <summary>
	/// The hero being shown in the inspector, skill tree or item lists. It is set from grid cells,
	/// the prev/next arrows, a briefing-screen slot or _notificationClass. buildHeroView and
	/// buildSkillTree dereference it without a null check.
	/// </summary>
	private GE_HeroDataFile _inspectedHeroData;
	/// <summary>
	/// The live 3D model that buildHeroView builds from the class prefab. Weapon previews, equips,
	/// armour changes and drag rotation all act on this object.
	/// </summary>
	private GE_BaseHero _inspectedHero;
	/// <summary>
	/// Voice line started when the inspector opens. It is kept so the next buildHeroView can stop
	/// it before starting a new one.
	/// </summary>
	private MGSoundObj _inspectedVoice;
	private ENUM_BackFunction backFunction;
	private ENUM_CurrentScreen currentScreen;
	/// <summary>
	/// The weapon the hero really has equipped, as opposed to one shown by previewWeapon.
	/// restoreOriginalWeapon compares against it and puts it back.
	/// </summary>
	private GE_BaseWeapon _inspectedHeroCurrentWeapon;
	private GE_BaseArmour _inspectedHeroCurrentArmour;
	
	/// <summary>
	/// Grid cells of the hero selector. Nine are added per build, column by column, because the
	/// outer loop runs over columns.
	/// </summary>
	private List<UIO_HeroGridCell> _gridCells;
	/// <summary>
	/// Top-level frames of the inspector and the skill tree. clearSubSectionItems destroys them and
	/// empties the list.
	/// </summary>
	private List<MGBaseObject> _inspectedHeroItems;
	
	/// <summary>
	/// Set once a press on a list item has travelled more than 10 units vertically, so that its
	/// release is not taken as a tap.
	/// </summary>
	private bool _listWasDragged;
	/// <summary>
	/// True between a list item's 'down' and its 'up' or 'upOutside'. While it is set, handleMoved
	/// feeds pointer motion into the list.
	/// </summary>
	private bool _dragPending;
	/// <summary>
	/// Total absolute vertical movement since the list press began, compared with 10 in
	/// handleMoved.
	/// </summary>
	private float _dragBuffer;
	/// <summary>
	/// Per-frame scroll amount that Update adds to the top list item's anchorY. It is damped every
	/// frame.
	/// </summary>
	private float _dragSpeed;
	
	/// <summary>
	/// Previous/next hero arrows, created only when the team has more than one member.
	/// clearSubSectionItems destroys them and sets them to null.
	/// </summary>
	private MGBaseObject _btnNextHero;
	private MGBaseObject _btnPrevHero;
	
	// LISTS
	
	private MGBaseObject _listOccluder;
	/// <summary>
	/// First entry added to the current list. Its anchorY is the value that Update scrolls and
	/// clamps. clearListView resets it to null so the next createListItem becomes the new top.
	/// </summary>
	private UIO_ListItem _topListItem;
	/// <summary>
	/// Scroll limits for _topListItem.anchorY. When a list starts, both are set to the top entry's
	/// ly minus 10. The maximum is then raised by createListItem as entries are added and by Update
	/// as the list grows.
	/// </summary>
	private float _itemListScrollMaxY = 10f;
	private float _itemListScrollMinY = 10f;
	
	/// <summary>
	/// Right-hand loadout panel of the inspector. buildItemList does nothing without it and hides
	/// it while a list is open; clearListView shows it again.
	/// </summary>
	private UIO_SlicedPanel _loadoutFrame;
	private UIO_SlicedPanel _skillsFrame;
	private UIO_SlicedPanel _infoFrame;
	/// <summary>
	/// Contents of the skill information panel, plus the reset button, its cost text and its gem
	/// icon. selectSkill destroys and clears all of them before drawing a new selection.
	/// </summary>
	private List<MGBaseObject> _skillInfoFrameItems;
	/// <summary>
	/// Named nodes of the skill tree. createSkillNode creates the list on first use and appends to
	/// it. buildSkillTree, selectSkill and rebuildSkillNodeByName search it.
	/// </summary>
	private List<UIO_SkillTreeNode> _skillNodes;
	
	/// <summary>
	/// Scrolling container for shop and ability entries. createScreenArrangement creates it again
	/// on every arrangement.
	/// </summary>
	private UIO_VerticalItemList _itemList;
	
	private UIO_SlicedPanel _titleBar;
	private MGBaseObject _btnClose;
	private UIO_SlicedPanel _inventoryTab;
	private UIO_SlicedPanel _shopTab;
	/// <summary>
	/// Y of the bottom edge of the open list's tab. createListItem uses it as the starting y for
	/// each entry.
	/// </summary>
	private float _tabYStack;
	private MGBaseObject _btnShuffle;
	private UIO_SlicedPanel _abilitiesTab;
	private MGSpriteString _shopMSG;
	/// <summary>
	/// The list item whose weapon is currently being previewed. restoreOriginalWeapon only acts for
	/// this item unless it is forced.
	/// </summary>
	private UIO_ListItem _weaponPreviewListItemSource;
	/// <summary>
	/// Ability slot the ability list is for: swapAbilityA sets 0 and swapAbilityB sets 1.
	/// buildItemList copies it into each ability entry.
	/// </summary>
	private int _pendingAbilitySlot;

	/// <summary>
	/// Only the recruitingFromBriefingScreen entry sets this. hireHero then returns to the mission
	/// view instead of rebuilding the grid.
	/// </summary>
	private bool returnToMissionBriefingOnRecruitment = false;
	/// <summary>
	/// Custom-input value read when the screen is arranged. It picks the starting view, changes how
	/// grid taps behave, and closeScreen compares against it.
	/// </summary>
	private string _customInput = string.Empty;
	/// <summary>
	/// Skill name of the node createSkillNode made last. With _lastSkillColumn it forms the unlock
	/// chain: the next node in the same column unlocks when this skill is in the hero's skillRanks.
	/// </summary>
	private string _lastSkillName = string.Empty;
	/// <summary>
	/// Column of the node createSkillNode made last. -1 matches no real column, so the first node
	/// of a tree cannot chain from a stale value.
	/// </summary>
	private int _lastSkillColumn = -1;
	/// <summary>
	/// True while the pointer is held on the invisible hero rotater. handleMoved turns the model
	/// only while it is set.
	/// </summary>
	private bool _heroDrag = false;
	
	// Skill Tree
	private int _resetSkillCost = 1;
	#endregion

	#region Global Properties
	/// <summary>
	/// Static, so the value survives between openings of the screen. It holds the hero class chosen
	/// for a notification, a purchase flow or the currency round trip, and createScreenArrangement
	/// reads it back to pick the hero to show.
	/// </summary>
	public static GE_HeroDataFile.ENUM_HeroClass _notificationClass;
	public static string _notificationWeapon;
	public static string _notificationArmour;
	#endregion
	
	#region Standard Methods
	/// <summary>
	/// Registers the singleton and creates the grid-cell and inspected-item lists before base.init
	/// runs, so both lists exist from the start of base initialisation.
	/// </summary>
	public override void init(MGCoreSystem inParentSystem) {
		_instance = this;
        _gridCells = new List<UIO_HeroGridCell>();
        _inspectedHeroItems = new List<MGBaseObject>();
	
		base.init(inParentSystem);
	}
	
	public static UI_Screen_ManageTeam instance {
		get {
			return _instance;
		}
	}
	#endregion
	
	#region Subclassed Init
	public override void openScreen() {
		// Hero-view textures stay loaded for the whole time the screen is open. closeScreen
		// unloads them, so the two calls must stay paired.
		OTTTDAssets.instance.LoadHeroViewTextures();
		
		base.openScreen();
	}
	
	public override void closeScreen() {
		OTTTDAssets.instance.UnloadHeroViewTextures();
		
		//cleanup any shit we may have caused via the notification
		if (_customInput == readCustomInputVal()) {
			setCustomInputVal(string.Empty);	
		}
		
		// Only the grid list is emptied here; the cells themselves are not destroyed.
		// clearListView also destroys the list's tab, close button and occluder and shows the
		// loadout panel again.
		_gridCells.Clear();
		clearListView();

		base.closeScreen();
	}
	
	protected override void createScreenArrangement() {
		// Item lists put their entries and occluder on the UIMask layer; this switches on the menu
		// system's mask-layer camera object for that.
		UI_MenuSystem.instance.uiCam_maskLayers.gameObject.SetActive(true);
		
		createBaseElementsWithScreenTitle("MANAGE TEAM", true, true);
		CheckHeroFreeRevive();
			
		// Both lists are recreated on every arrangement, before any builder below uses them.
		_itemList = createCustomObject<UIO_VerticalItemList>("itemList");
		_skillInfoFrameItems = new List<MGBaseObject>();
		
		// Reset on every arrangement; only the recruitingFromBriefingScreen branch sets it to
		// true.
		returnToMissionBriefingOnRecruitment = false;
		_customInput = readCustomInputVal();
		
		Debug.Log("_customInput: " + this._customInput);
		
		// Weapon branch. The inspector is built first because buildItemList needs _loadoutFrame
		// and the model. The shop is then opened with a synthetic interaction in the 'up' phase,
		// the only phase openWeaponShop acts on. backFunction is assigned afterwards because
		// buildHeroView writes its own value: purchase flows go back to the grid, notifications to
		// level select.
		if (_customInput == "weaponNotification" || _customInput == "iapFromWeapon") {
			_inspectedHeroData = GE_GameData.getHerobyClass(_notificationClass);
			buildHeroView();
			MGUIInteraction item = new MGUIInteraction();
			item.currentPhase = MGUIInteraction.interactionPhase.up;
			openWeaponShop(item);
			
			if (_customInput == "iapFromWeapon") {
				backFunction = ENUM_BackFunction.backToHeroSelector;
			} else {
				backFunction = ENUM_BackFunction.toLevelSelect;
			}
		} else if (_customInput == "armourNotification" || _customInput == "iapFromArmour") {
			_inspectedHeroData = GE_GameData.getHerobyClass(_notificationClass);
			buildHeroView();
			MGUIInteraction item = new MGUIInteraction();
			item.currentPhase = MGUIInteraction.interactionPhase.up;
			openArmourShop(item);
			
			if (_customInput == "iapFromArmour") {
				backFunction = ENUM_BackFunction.backToHeroSelector;
			} else {
				backFunction = ENUM_BackFunction.toLevelSelect;
			}
		} else if (_customInput == "skillNotification") {
			_inspectedHeroData = GE_GameData.getHerobyClass(_notificationClass);
			buildSkillTree();
			backFunction = ENUM_BackFunction.toLevelSelect;
		} else if (_customInput == "editingFromBriefingScreen") {
			int num = -1;
			
			if (UI_Screen_MissionView.pendingHeroSwapSlot == 1) {
				num = GE_GameData.getActiveHeroSlot1();	
			}
			
			if (UI_Screen_MissionView.pendingHeroSwapSlot == 2) {
				num = GE_GameData.getActiveHeroSlot2();	
			}
			
			if (UI_Screen_MissionView.pendingHeroSwapSlot == 3) {
				num = GE_GameData.getActiveHeroSlot3();	
			}
			
			if (GE_GameData.getHeroTeam().ContainsKey(num)) {
				backFunction = ENUM_BackFunction.toMissionView;
				_inspectedHeroData = GE_GameData.getHeroTeam()[num];
				buildHeroView();
			}	
		} else if (_customInput == "selectingFromBriefingScreen") {
			backFunction = ENUM_BackFunction.toMissionView;
			buildHeroSelectorGrid(ENUM_GridType.teamSelect);
		} else if (_customInput == "skills") {
			_inspectedHeroData = GE_GameData.getHerobyClass(_notificationClass);
			buildSkillTree();
		} else if (_customInput == "heroView") {
			_inspectedHeroData = GE_GameData.getHerobyClass(_notificationClass);
			buildHeroView();
		} else if (_customInput == "recruitingFromBriefingScreen") {
			backFunction = ENUM_BackFunction.toMissionView;
			returnToMissionBriefingOnRecruitment = true;
			buildHeroSelectorGrid(ENUM_GridType.heroRecruit);
		} else {
			backFunction = ENUM_BackFunction.toLevelSelect;
			buildHeroSelectorGrid(ENUM_GridType.teamSelect);	
		}
		
		// Turns transitions back on in case trainSkill or ConfirmResetSkills switched them off
		// before the screen closed.
		UI_Transition_Item._triggerTransitions = true;
	}
	#endregion
	
	#region Hero Selector
	/// <summary>
	/// Tears down the current view: grid cells with the shuffle button and title bar, the inspector
	/// or skill-tree frames, the hero arrows and any open list. _skillNodes is only emptied here,
	/// not destroyed, so the next createSkillNode appends to a fresh list.
	/// </summary>
	private void clearSubSectionItems() {
		clearHeroGrid();
		
		for (int i=0;i<_inspectedHeroItems.Count;i++) {
			_inspectedHeroItems[i].destruct();	
		}
		if(_skillNodes != null) {
			_skillNodes.Clear();	
		}
		
		if (_btnNextHero != null) {
			_btnNextHero.destruct();
			_btnNextHero = null;
		}
		
		if (_btnPrevHero != null) {
			_btnPrevHero.destruct();
			_btnPrevHero = null;
		}

		clearListView();
		_inspectedHeroItems.Clear();
	}
	
	/// <summary>
	/// Builds the 3x3 grid. In teamSelect, team slot keys are iCol + jRow * 3; for example column
	/// 2, row 1 reads key 5. For each hero a UI model is created from the class prefab, given its
	/// health, equipment and skills, and its health and weapon dps are passed to the achievement
	/// checks.
	/// </summary>
	private void buildHeroSelectorGrid(ENUM_GridType gridType) {
		currentScreen = ENUM_CurrentScreen.heroSelect;
		
		// At the grid itself, back should leave the screen instead of returning here, so
		// backToHeroSelector becomes toLevelSelect. toMissionView is left alone.
		if (backFunction == ENUM_BackFunction.backToHeroSelector) {
			backFunction = ENUM_BackFunction.toLevelSelect;
		}
		
		ResetZStack();
		_zStack = _zStack - 10;
		
		clearSubSectionItems();
		
		// clearSubSectionItems has just destroyed the old title bar, so a new one is always
		// created. Its text and size are set only in teamSelect.
		if (_titleBar == null) {
			_titleBar = createCustomObject<UIO_SlicedPanel>("Title Bar");
		}
		
		if (gridType == ENUM_GridType.teamSelect) {
			_titleBar.initObject("gFrameFilled", "CHOOSE FROM YOUR HEROES BELOW", width - _paddingSide * 2, 60f, OTTTDAssets.gcol_btnBlue, 0f, 0f, string.Empty);
			_titleBar.centerTextVertically();
		} else {
		}
		_titleBar.y = _btnBack.y - _btnBack.h / 2 - _btnBack.h / 2 - _paddingVertical;
		
		createBaseElementsWithScreenTitle("MANAGE TEAM", true);
		for (int iCol=0;iCol<3;iCol++) {
			for(int jRow=0;jRow<3;jRow++) {
				GE_HeroDataFile heroData = null;
				if (gridType == ENUM_GridType.teamSelect) {
					if (GE_GameData.getHeroTeam().ContainsKey(iCol + jRow * 3)) {
						heroData = GE_GameData.getHeroTeam()[iCol + jRow * 3];
					}
				} else {
					// Recruit mode rolls a new random hero for every cell on every build. This is
					// how shuffleRecruits produces a new set.
					heroData = GE_GameData.createRandomHero();
				}
				GE_BaseHero heroObj = null;
				
				if (heroData != null) {
					Transform heroPrefab = OTTTDAssets.instance.getHeroTransformByName(heroData.heroClass.ToString());
					heroObj = createTypedObjectFromPrefab<GE_BaseHero>(heroPrefab);
					heroObj.isInUI = true;
					heroObj.datafile = heroData;
					
					// The model is placed 1000 units below the origin; the cell receives it as a
					// reference through initGridCell.
					heroObj.transform.position = Vector3.up*-1000;
					
					MGTools.recursiveLayerChange(heroObj.transform, "");
					heroObj.setUnitHealth(heroData.getHeroHealth());
					heroObj.initEquipment();
					heroObj.initSkills();
					
					AchievementManager.AchievementHighHP(heroObj.getHealth());
					AchievementManager.AchievementHighDPS(heroObj.getWPN().dps);
				}
				
				// Keeps the data and the model consistent: without a model, the checks below treat
				// the cell as empty.
				if (heroObj == null) {
					heroData = null;	
				}
				
				UIO_HeroGridCell heroCell = createCustomObject<UIO_HeroGridCell>("heroGridCell");
				// Cell width is one third of the inner width. With width 1024, side padding 20 and
				// inner padding 16 it is (1024 - 40 - 16) / 3 ≈ 322.7. The revive callback is
				// handed to every cell.
				heroCell.initGridCell(heroObj, (width - _paddingSide * 2 - _innerPaddingSide) * (1f/3f), UIO_HeroGridCell.ENUM_GridCellType.grid3x3, new Action<MGUIInteraction>(reviveHero));
				// iCol - 1 and jRow - 1 give -1, 0 and 1, so the middle cell is centred. The y
				// term is negated, so higher rows are placed further down. The whole grid is
				// shifted down by half the gap between the top border and the title bar's bottom
				// edge.
				heroCell.x = (iCol - 1) * (heroCell.w + _innerPaddingSide * 0.5f);
				heroCell.y = (jRow - 1) * -(heroCell.h + _innerPaddingVertical * 0.5f) - (topBorder - _titleBar.borderBottom) * 0.5f;
						
				if (gridType == ENUM_GridType.teamSelect) {
					if (heroData != null) {
						// Dead heroes get no tap handler, so they cannot be opened from the grid.
						if (!heroData.IsDead) {
							setObjectInteraction(heroCell, MGUIInteraction.interactionPhase.all, new System.Action<MGUIInteraction>(openHeroView), OTTTDAssets.sfx.sfx_uiPositive, 1f, string.Empty, heroCell.heroIndex);
						}
						
						//When picking a hero for the briefing screen, heroes already in use are faded out.
						if (_customInput == "selectingFromBriefingScreen") {
							// Faded cells keep their tap handler. openHeroView is what refuses to
							// assign a hero whose team index is already in use.
							if(GE_GameData.getTeamIndexAlreadyInUse(heroCell.heroData.teamIndex)) {
								MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn(heroCell._contentContainer.gameObject, OTTTDAssets.gcol_transparency50, false);
								if (heroData.IsDead) {
									MGMeshUtil.setMeshColorOnGameObject(heroCell._portrait.gameObject, OTTTDAssets.gcol_healthRed*OTTTDAssets.gcol_transparency75, false);
								}
							}
						}
					} else {
						// An empty team slot shows a faded lock icon centred in its cell.
						MGBaseObject lockObj = createSpriteNamed("gIconLevelLock");
						lockObj.transform.parent = heroCell.transform;
						lockObj.lx = 0; lockObj.ly = 0;
						
						MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn(lockObj.gameObject, OTTTDAssets.gcol_btnBlue*OTTTDAssets.gcol_transparency50, false);
					}
				}
				
				_gridCells.Add(heroCell);
			}
		}
		
		UI_Transition_Item.TemplatePanel( _titleBar.gameObject );
		UI_Transition_Item.TemplatePanelContent( UI_Transition_Item.eDir.lt, _titleBar.objTitle.transform.gameObject );

		// Cells are handed to the fade-in in batches of three. With nine cells the batches start
		// at 0, 0.2 and 0.4 seconds, and a short last batch is flushed when the final cell is
		// reached.
		List<GameObject> fadeObjs = new List<GameObject>();

		int iCtr = 0;
		for (int i = 0; i < _gridCells.Count; i++)
		{
			fadeObjs.Add ( _gridCells[i].gameObject);
			if (fadeObjs.Count >= 3 || i == _gridCells.Count - 1)
			{
				UI_Transition_Item.TemplatePanel( iCtr * 0.2f, fadeObjs.ToArray() );
				fadeObjs = new List<GameObject>();
				iCtr++;
			}
			if (_gridCells[i].heroname != null)
			{
				Transform test = _gridCells[i].heroname.transform;
				if ( test == null )
				{
					return;
				}
			}
		}

	}
	
	/// <summary>
	/// Destroys every grid cell, the shuffle button and the title bar, and sets the fields to null
	/// so later builders create them again.
	/// </summary>
	private void clearHeroGrid() {
		for (int i=0;i<_gridCells.Count;i++) {
			_gridCells[i].destruct();	
		}
		
		_gridCells.Clear();
		
		if (_btnShuffle != null) {
			_btnShuffle.destruct();
			_btnShuffle = null;
		}
		
		if (_titleBar != null) {
			_titleBar.destruct();
			_titleBar = null;
		}
	}
	
	protected override void destructObjects() {
		base.destructObjects();
	}
	
	/// <summary>
	/// Acts on backFunction as last written. Going back to the grid also replays the intro
	/// transitions, because buildHeroSelectorGrid does not trigger them on its own.
	/// </summary>
	public override void goBackHandler () {
		UnityEngine.Debug.Log(backFunction);
		
		switch (backFunction) {
		  case ENUM_BackFunction.backToHeroSelector:
				buildHeroSelectorGrid(ENUM_GridType.teamSelect);
				TriggerUiAnimations();
				break;
		case ENUM_BackFunction.backToHeroView:
				buildHeroView();
				break;
		case ENUM_BackFunction.toMissionView:
				UI_MenuSystem.instance.openUIScreen("missionView", string.Empty);
				break;
		case ENUM_BackFunction.toLevelSelect:
				UI_MenuSystem.instance.openUIScreen("levelSelect", string.Empty);
				break;
		default:
				break;
		}
			
	}
	
	private void TriggerUiAnimations() {
		UI_Transition_Item.Trigger( this.gameObject, UI_Transition_Item.eTriggerType.intro, null );
	}
	
	/// <summary>
	/// Rebuilding the recruit grid rolls nine new random heroes.
	/// </summary>
	private void shuffleRecruits(MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			buildHeroSelectorGrid(ENUM_GridType.heroRecruit);	
		}
	}

	private void getClassInfo(MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
		}
	}
	
	/// <summary>
	/// Recruits the hero carried by a UIO_HeroRecruitBtn; taps from any other object type are
	/// ignored. A pending briefing slot (1 to 3) is first pointed at the new hero's team index.
	/// Then a default weapon and armour are created, the hero joins the team and the team is saved.
	/// </summary>
	private void hireHero (MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			UIO_HeroRecruitBtn hBtn = uiInteraction.parentObj as UIO_HeroRecruitBtn;
			if (hBtn != null) {
				//if this screen was opened by selecting and empty slot on the team select screen then make sure pending gets updated
				if (UI_Screen_MissionView.pendingHeroSwapSlot == 1) {
					GE_GameData.setActiveHeroSlot1(hBtn.heroData.teamIndex);
				}
				
				if (UI_Screen_MissionView.pendingHeroSwapSlot == 2) {
					GE_GameData.setActiveHeroSlot2(hBtn.heroData.teamIndex);
				}
				
				if (UI_Screen_MissionView.pendingHeroSwapSlot == 3) {
					GE_GameData.setActiveHeroSlot3(hBtn.heroData.teamIndex);
				}
				
				
				GE_GameData.createDefaultWeaponForHero(hBtn.heroData, true);
				GE_GameData.createDefaultArmourForHero(hBtn.heroData);
				
				GE_GameData.addHeroToTeam(hBtn.heroData);
				GE_GameData.dataSave_heroTeam();
				
				// When opened from the briefing screen, recruiting returns there. Otherwise the
				// team grid is rebuilt so it shows the new member.
				if (returnToMissionBriefingOnRecruitment || _customInput == "selectingFromBriefingScreen") {
					UI_MenuSystem.instance.openUIScreen("missionView");	
				} else {
					buildHeroSelectorGrid(ENUM_GridType.teamSelect);
				}
			}
		}
	}
	#endregion
	
	#region Item Chooser

	/// <summary>
	/// Opens the weapon inventory list on release; buildItemList adds no entries for this list
	/// type.
	/// </summary>
	private void openWeaponInventory(MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			buildItemList(ENUM_ItemListType.weaponInventory);
		}
	}
	
	/// <summary>
	/// Opens the class's weapon shop on release. createScreenArrangement also calls it with a
	/// synthetic 'up' interaction.
	/// </summary>
	private void openWeaponShop(MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			CALVAVEX_Tracking.Event("UI", "Expand", "Ability B",-1);
			buildItemList(ENUM_ItemListType.weaponShop);
		}
	}
	
	/// <summary>
	/// Opens the armour inventory list on release; as with the weapon inventory, buildItemList adds
	/// no entries for it.
	/// </summary>
	private void openArmourInventory(MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			buildItemList(ENUM_ItemListType.armourInventory);
		}
	}
	
	/// <summary>
	/// Opens the class's armour shop on release.
	/// </summary>
	private void openArmourShop(MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			buildItemList(ENUM_ItemListType.armourShop);
		}
	}
	
	
	/// <summary>
	/// Records slot 0 before building the list, so the ability entries equip into ability A.
	/// </summary>
	private void swapAbilityA(MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			CALVAVEX_Tracking.Event("UI", "Expand", "Ability A",-1);
			_pendingAbilitySlot = 0;
			buildItemList(ENUM_ItemListType.ability);

		}
	}
	
	/// <summary>
	/// Records slot 1, so the ability entries equip into ability B.
	/// </summary>
	private void swapAbilityB(MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			
			CALVAVEX_Tracking.Event("UI", "Expand", "Ability B",-1);
			_pendingAbilitySlot = 1;
			buildItemList(ENUM_ItemListType.ability);
			
		}
	}
	
	private void openHeroSkillTree(MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			buildSkillTree();
		}
	}

	/// <summary>
	/// Reacts only to taps on a UIO_HeroGridCell; buildClassInfoView has an empty body.
	/// </summary>
	private void openClassInfo(MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			UIO_HeroGridCell heroCell = uiInteraction.parentObj as UIO_HeroGridCell;
			if (heroCell != null) {
				buildClassInfoView();
			}
		}
	}
	#endregion
	
	private void buildClassInfoView() {
		
	}

	#region Hero Inspector
	
	/// <summary>
	/// Resets the inspected hero's data. Unlike giveXP, it neither saves nor rebuilds the view.
	/// </summary>
	public void resetHero() {
		if (_inspectedHeroData != null) {
			_inspectedHeroData.resetHero();
		}
	}

	/// <summary>
	/// Adds XP, saves the team and redraws the inspector so the new level and skill-point badge
	/// appear; does nothing when no hero is inspected.
	/// </summary>
	public void giveXP(int inNum) {
		if (_inspectedHeroData != null) {
			_inspectedHeroData.giveXP(inNum);
			GE_GameData.dataSave_heroTeam();
			buildHeroView();
		}
	}
	
	/// <summary>
	/// In the briefing-screen picking mode, a tap assigns the hero instead of opening the
	/// inspector. If the hero's team index is free, it is written to pending slot 1, 2 or 3, the
	/// team is saved and the mission view opens. If the index is in use, the tap does nothing. In
	/// every other mode the inspector is built for the tapped hero.
	/// </summary>
	private void openHeroView(MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			UIO_HeroGridCell heroCell = uiInteraction.parentObj as UIO_HeroGridCell;
			if (heroCell != null) {
				_inspectedHeroData = heroCell.heroData;
				
				if (_customInput == "selectingFromBriefingScreen") {
					if (!GE_GameData.getTeamIndexAlreadyInUse(_inspectedHeroData.teamIndex)) {
						if (UI_Screen_MissionView.pendingHeroSwapSlot == 1) {
							GE_GameData.setActiveHeroSlot1(_inspectedHeroData.teamIndex);	
						}
						
						if (UI_Screen_MissionView.pendingHeroSwapSlot == 2) {
							GE_GameData.setActiveHeroSlot2(_inspectedHeroData.teamIndex);	
						}
						
						if (UI_Screen_MissionView.pendingHeroSwapSlot == 3) {
							GE_GameData.setActiveHeroSlot3(_inspectedHeroData.teamIndex);	
						}
						
						GE_GameData.dataSave_heroTeam();
						UI_MenuSystem.instance.openUIScreen("missionView",string.Empty);
					}
					
					return;
				}
				
				buildHeroView();
			}
		}
	}
	
	/// <summary>
	/// Builds the inspector for _inspectedHeroData. On the left is a hero frame with the rotatable
	/// model, health, death count, skills button, stats and prev/next arrows. On the right is a
	/// mirrored frame listing the four loadout slots, each with a SWAP button. The previous view is
	/// cleared first, and the intro transitions are triggered at the end.
	/// </summary>
	private void buildHeroView() {
		currentScreen = ENUM_CurrentScreen.inspectHero;
		
		UI_Transition_Item._triggerTransitions = true;
		
		// Page tracking named after the hero's class, sent on every build, including rebuilds
		// after an equip.
		CALVAVEX_Tracking.Page("UI - Hero Edit - " + _inspectedHeroData.heroClass.ToString());
		
		ResetZStack();
		clearSubSectionItems();

		createBaseElementsWithScreenTitle(_inspectedHeroData.heroName.ToUpper(), true);
		
		int level = _inspectedHeroData.getHeroLevel();
		
		// Inspectors opened to edit a briefing slot go back to the mission view; all others go
		// back to the grid.
		if (_customInput == "editingFromBriefingScreen") {
			backFunction = ENUM_BackFunction.toMissionView;
		} else {
			backFunction = ENUM_BackFunction.backToHeroSelector;	
		}
		
		_zStack = -500;
		
		UIO_SlicedPanel heroFrame = createCustomObject<UIO_SlicedPanel>("heroFrame");
		heroFrame.initObject("gFrameWithTitle", "LVL " + _inspectedHeroData.HeroLevel + " " + _inspectedHeroData.heroClass.ToString().ToUpper(), GetPanelHalfWidth(), GetFullPanelHeight(), OTTTDAssets.gcol_btnBlue, 0f, 0f);
		heroFrame.lx = leftBorder + heroFrame.w2 + _paddingSide;
		heroFrame.ly = _btnBack.borderBottom - heroFrame.h2 - _paddingVertical;
		_inspectedHeroItems.Add(heroFrame);
		

		// LOADOUT FRAME
		
		_loadoutFrame = createCustomObject<UIO_SlicedPanel>("loadoutFrame");
		_loadoutFrame.initObject("gFrameWithTitle", "CURRENT LOADOUT", heroFrame.w, heroFrame.h, OTTTDAssets.gcol_uiTeal, 0f, 0f);
		// Negating lx mirrors the loadout frame across the screen centre from the hero frame; both
		// frames have the same size.
		_loadoutFrame.lx = -heroFrame.lx;
		_loadoutFrame.ly = heroFrame.ly;

		_inspectedHeroItems.Add(_loadoutFrame);
		
		// HERO ROTATER ///
		Transform heroPrefab = OTTTDAssets.instance.getHeroTransformByName(_inspectedHeroData.heroClass.ToString());
		_inspectedHero = createTypedObjectFromPrefab<GE_BaseHero>(heroPrefab);
		_inspectedHero.isInUI = true;
		_inspectedHero.datafile = _inspectedHeroData;
		_inspectedHero.setUnitHealth(_inspectedHeroData.getHeroHealth());
		_inspectedHero.initEquipment();
		_inspectedHero.initSkills();
		_inspectedHeroCurrentWeapon = _inspectedHero.getWPN();
	
		// Stops the previous voice line, so repeated rebuilds (equips, hero switches) do not layer
		// voices on top of each other.
		if (_inspectedVoice != null) {
			MGSoundManager.instance.stopSound(_inspectedVoice);
		}
		
		// The int overload of Random.Range excludes its upper bound, so the value is 0 to 5.
		// Awaiting-order and taunt each have two cases, so each plays with a chance of 2/6,
		// against 1/6 for greeting and for victory.
		int randomNum = UnityEngine.Random.Range(0, 6);
		
		switch (randomNum) {
		case 0:
		   _inspectedVoice = _inspectedHero.triggerGreetingSound();
		   break;
		case 1:
				_inspectedVoice = _inspectedHero.triggerAwatingOrderSound();
				break;
		case 2:
				_inspectedVoice = _inspectedHero.triggerVictorySound();
				break;
		case 3:
				_inspectedVoice = _inspectedHero.triggerTauntSound();
				break;
		case 4:
				_inspectedVoice = _inspectedHero.triggerAwatingOrderSound();
				break;
		case 5:
				_inspectedVoice = _inspectedHero.triggerTauntSound();
				break;
		}
		
		// The display model's hit box is switched off, and the model with all its children is
		// moved to the UI layer.
		_inspectedHero.hitBox.enabled = false;
		MGTools.recursiveLayerChange(_inspectedHero.transform, "UI");
		
		// The order of the rotations matters. Transform.Rotate works in local space by default:
		// first turn 180 degrees, then tilt 15 degrees about the tilted local x axis, then turn
		// -35 degrees about the new local up axis.
		_inspectedHero.transform.localScale = Vector3.one * 4.8f;
		_inspectedHero.transform.parent = heroFrame.transform;
		_inspectedHero.transform.localPosition = new Vector3(0f, -10f, 200f);
		_inspectedHero.transform.Rotate(Vector3.up, 180f);
		_inspectedHero.transform.Rotate(Vector3.right, 15f);
		_inspectedHero.transform.Rotate(Vector3.up, -35f);
		_inspectedHero.Update();
		
		// Invisible drag target, coloured clear. Its click rect is as wide as the hero frame and
		// half its height, centred on the rotater. 'down' and 'up' toggle _heroDrag, and
		// handleMoved turns the model while it is held.
		MGBaseObject heroRotater = createCustomObject<MGBaseObject>("HeroRotater");
		heroRotater.transform.parent = heroFrame.transform;
		heroRotater.LPZ();
		heroRotater.lz = 10f;
		heroRotater.transform.localScale = new Vector3((heroFrame.w - _btnBack.w * 3.3f ) / 10 * 2, 78f, 0);
		heroRotater.ly = 110;

		// The rect object is reused below for the skills button and each loadout row; every use
		// sets width, height and centre again before passing it.
		Rect clickRect = new Rect();
		clickRect.width = heroFrame.w;
		clickRect.height = heroFrame.h * 0.5f;
		clickRect.center = heroRotater.transform.position;
		
		MGMeshUtil.setMeshColorOnGameObject(heroRotater.gameObject, Color.clear, false);
		setObjectInteraction(heroRotater, MGUIInteraction.interactionPhase.all,new System.Action<MGUIInteraction>(heroDrag), clickRect, null, string.Empty);

		MGBaseObject heroHealthIcon = createSpriteNamed("gHealthIcon");
		heroHealthIcon.transform.parent = heroFrame.transform;
		heroHealthIcon.lx = -heroFrame.w2 + heroHealthIcon.w2 + 10;
		heroHealthIcon.ly = heroFrame.h2 - 82f;
		
		MGSpriteString heroHealthVal = createCustomObject<MGSpriteString>("healthVal");
		heroHealthVal.transform.parent = heroFrame.transform;
		heroHealthVal.lx = heroHealthIcon.lx + heroHealthIcon.w2 + 5;
		heroHealthVal.ly = heroHealthIcon.ly + 4f;
		heroHealthVal.setString(_inspectedHero.healthBase.ToString(), "font_OTTTD_subHeading", OTTTDAssets.gcol_healthGreen, true);
		
		MGBaseObject heroDeathIcon = createSpriteNamed("gManIcon");
		heroDeathIcon.transform.parent = heroFrame.transform;
		heroDeathIcon.lx = heroHealthIcon.lx;
		heroDeathIcon.ly = heroHealthIcon.ly - heroDeathIcon.h;
		
		MGSpriteString heroDeaths = createCustomObject<MGSpriteString>("healthVal");
		heroDeaths.transform.parent = heroFrame.transform;
		heroDeaths.lx = heroHealthVal.lx;
		heroDeaths.ly = heroDeathIcon.ly;
		// The death count comes from the data file, while the health value above comes from the
		// model's healthBase.
		heroDeaths.setString("#" + _inspectedHeroData.TimesDied, "font_OTTTD_subHeading", Color.white, true);
		
		// SKILL POINTS
		MGBaseObject skillsBtn = createLabeledRectangularBtn("SKILLS", OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue);
		skillsBtn.transform.parent = heroFrame.transform;
		skillsBtn.lx = heroFrame.w2 - skillsBtn.w2;
		skillsBtn.ly = heroFrame.h2 - skillsBtn.h2;
		skillsBtn.lz = -5f;
		
		clickRect.width = skillsBtn.w * 1.1f;
		clickRect.height = skillsBtn.h * 2f;
		clickRect.center = skillsBtn.transform.position;
		setObjectInteraction(skillsBtn, MGUIInteraction.interactionPhase.all, new  Action<MGUIInteraction>(openHeroSkillTree), clickRect, OTTTDAssets.sfx.sfx_uiPositive, string.Empty);
		// Badge showing the number of unspent skill points on the SKILLS button.
		setNotificationOnObject(skillsBtn, _inspectedHeroData.getNumUnspentSkillPoints());
		
		// LOADOUT ENTRIES
		GameObject[] loadoutItems = new GameObject[4];
		float stackY = 0f;
		for (int i = 0; i < 4; i ++) {
			Color itemColor = Color.white;
			string itemSpr = "gIconNotFound";
			string displayName = "[NONE SELECTED]";
			
			if (i == 0) {
				GE_BaseActiveAbility abilityA = _inspectedHeroData.getEquippedAbilityA();
				if (abilityA != null) {
					if (MGAtlasLoader.checkSpriteExists(abilityA.getSkillIcon())) {
						itemSpr = abilityA.getSkillIcon();
						displayName = MGTools.ToUpperFromCamelCase(abilityA.skillName);
					}
				} else {
					itemColor = OTTTDAssets.gcol_transparency50;
					itemSpr = string.Empty;
				}
			}
			
			if (i == 1) {
				GE_BaseActiveAbility abilityB = _inspectedHeroData.getEquippedAbilityB();
				if (abilityB != null) {
					if (MGAtlasLoader.checkSpriteExists(abilityB.getSkillIcon())) {
						itemSpr = abilityB.getSkillIcon();
						displayName = MGTools.ToUpperFromCamelCase(abilityB.skillName);
					}
				} else {
					itemColor = OTTTDAssets.gcol_transparency50;
					itemSpr = string.Empty;
				}
			}
			
			
			// Weapon and armour names are always shown when equipped; the icon changes only when
			// the atlas holds the sprite.
			if (i == 2 && _inspectedHero.getWPN() != null) {
				displayName = _inspectedHero.getWPN().weaponName.ToUpper();
				if (MGAtlasLoader.checkSpriteExists(_inspectedHero.getWPN().getWeaponIcon())) {
					itemSpr = _inspectedHero.getWPN().getWeaponIcon();
				}
			}
			
			if (i == 3 && _inspectedHero.getArmour() != null) {
				displayName = _inspectedHero.getArmour().armourName.ToUpper();
				if (MGAtlasLoader.checkSpriteExists(_inspectedHero.getArmour().armourIconName)) {
					itemSpr = _inspectedHero.getArmour().armourIconName;
				}
			}
			
			string tag = "ABILITY A";
			
			if (i == 1) {tag = "ABILITY B";}
			if (i == 2) {tag = "EQUIPPED WEAPON";}
			if (i == 3) {tag = "EQUIPPED ARMOUR";}
							
			MGBaseObject bgStar = createSpriteNamed("gEquippedItemBurst");
			bgStar.x = _loadoutFrame.borderLeft + bgStar.w2 + _innerPaddingSide;
			// stackY moves each row down by the previous row's frame height plus the inner
			// padding, starting below the frame's title bar.
			bgStar.y = heroFrame.borderTop - heroFrame.titleBarHeight - bgStar.h2 - _innerPaddingVertical * 0.5f - stackY;
			MGMeshUtil.setMeshColorOnGameObject(bgStar.gameObject, OTTTDAssets.gcol_uiTeal * itemColor, false);
			
			UIO_SlicedPanel loadoutItemFrame = createCustomObject<UIO_SlicedPanel>("loadoutItemFrame");
			loadoutItemFrame.transform.parent = _loadoutFrame.transform;
			loadoutItemFrame.initObject("gFrameWithThinTitle", tag, _loadoutFrame.w - bgStar.w - _innerPaddingSide * 2, bgStar.h, OTTTDAssets.gcol_uiTeal * itemColor, 0f, 0f);
			loadoutItemFrame.x = bgStar.borderRight + loadoutItemFrame.w2;
			loadoutItemFrame.y = bgStar.y;
			// The star is placed in world space first and then parented. Unity's parent setter
			// keeps the world position, so the star stays where it was placed.
			bgStar.transform.parent = loadoutItemFrame.transform;
			loadoutItems[i] = loadoutItemFrame.gameObject;
			
			float labelX = 0;
			if (itemSpr != string.Empty) {
				MGBaseObject loadoutItemIcon = createSpriteNamed(itemSpr);
				loadoutItemIcon.transform.parent = bgStar.transform;
				loadoutItemIcon.transform.localScale = Vector3.one * 1.5f;
				loadoutItemIcon.LPZ();
				loadoutItemIcon.lz = -50f;
				labelX = loadoutItemIcon.w;
			}
			
			MGSpriteString loadoutItemName = createCustomObject<MGSpriteString>("loadoutItemName");
			loadoutItemName.transform.parent = loadoutItemFrame.transform;
			loadoutItemName.setString(displayName, "font_OTTTD_body", OTTTDAssets.gcol_uiTeal * itemColor, true);
			loadoutItemName.x = loadoutItemFrame.objTitle.x;
			loadoutItemName.ly = loadoutItemFrame.h2 - 47f;
			
			MGBaseObject swapBtn = createLabeledRectangularBtn("SWAP", OTTTDAssets.gcol_btnBlue, OTTTDAssets.gcol_btnTextLabelDarkBlue);
			swapBtn.transform.parent = loadoutItemFrame.transform;
			swapBtn.lx = loadoutItemFrame.w / 2 - swapBtn.w / 2 - 10;
			swapBtn.ly = -loadoutItemFrame.h2 + swapBtn.h2 + 10f;
			
			// The click rect covers the item frame and the star together; its centre is shifted
			// left so the rect reaches over the star.
			clickRect.width = loadoutItemFrame.w + bgStar.w;
			clickRect.height = loadoutItemFrame.h;
			clickRect.center = loadoutItemFrame.transform.position - Vector3.right * bgStar.w2;
			// SWAP opens the ability list for slot A or B, or the weapon or armour shop. The shop,
			// not the inventory, is how a hero changes equipment.
			if (i == 0) {
				setObjectInteraction(swapBtn, MGUIInteraction.interactionPhase.all, new System.Action<MGUIInteraction>(swapAbilityA), clickRect, OTTTDAssets.sfx.sfx_uiSubtleClick, string.Empty);
			}
			
			if (i == 1) {
				setObjectInteraction(swapBtn, MGUIInteraction.interactionPhase.all, new System.Action<MGUIInteraction>(swapAbilityB), clickRect, OTTTDAssets.sfx.sfx_uiSubtleClick, string.Empty);
			}
			
			if (i == 2) {
				setObjectInteraction(swapBtn, MGUIInteraction.interactionPhase.all, new System.Action<MGUIInteraction>(openWeaponShop), clickRect, OTTTDAssets.sfx.sfx_uiSubtleClick, string.Empty);
			}
			
			if (i == 3) {
				setObjectInteraction(swapBtn, MGUIInteraction.interactionPhase.all, new System.Action<MGUIInteraction>(openArmourShop), clickRect, OTTTDAssets.sfx.sfx_uiSubtleClick, string.Empty);
			}
			
			UI_Transition_Item.TemplateButton( swapBtn.gameObject, false, 0.6f );
			swapBtn.GetComponent<UI_Transition_Item>().SetFadeMove(0.2f, new Vector2(64, 0f), 0.9f, 0.5f );

			stackY += loadoutItemFrame.h + _innerPaddingVertical;
		}

		
		UIO_SlicedPanel attackTitle = createCustomObject<UIO_SlicedPanel>("attackTitle");
		attackTitle.transform.parent = heroFrame.transform;
		attackTitle.initObject("gFrameFilled", "STATS", heroFrame.w - _innerPaddingSide * 2, 30f, OTTTDAssets.gcol_btnBlue, 0f, -12.5f);
		attackTitle.lx = 0;
		attackTitle.ly = -165;
		
		// Each stat row is chained under the previous one by passing that row's ly minus its h2 as
		// the next base y.
		MGBaseObject att_attackSpeed = createStatItemRow(attackTitle, -5, -attackTitle.h2, string.Empty, "Attack Range", Mathf.Round(_inspectedHero.getWPN().range).ToString(), OTTTDAssets.gcol_btnBlue);
		
		// Shown as a whole percentage: a criticlChance of 0.15 plus a bonus of 0.05 gives 20,
		// displayed as '20%'.
		float critChance = Mathf.Round((_inspectedHero.getWPN().criticlChance + _inspectedHero.getWPN().criticlChanceBonus)*100f);
		MGBaseObject att_criticalChance = createStatItemRow(attackTitle, -5, att_attackSpeed.ly - att_attackSpeed.h2, string.Empty, "Critical Hit Chance", critChance.ToString()+"%", OTTTDAssets.gcol_btnBlue);
		
		MGBaseObject att_damageRange = createStatItemRow(attackTitle, -5, att_criticalChance.ly - att_criticalChance.h2, string.Empty, "Splash Damage Radius", Mathf.Round(_inspectedHero.getWPN().AOERadius).ToString(), OTTTDAssets.gcol_btnBlue);
		
		// Movement speed is shown ×10 and repair rate ×10000, both rounded; a repairSpeed of
		// 0.0025 displays as 25.
		MGBaseObject att_moveSpeed = createStatItemRow(attackTitle, -5, att_damageRange.ly - att_damageRange.h2, string.Empty, "Movement Speed", Mathf.Round(_inspectedHero.moveSpeedBase*10f).ToString(), OTTTDAssets.gcol_btnBlue);

		MGBaseObject att_repair = createStatItemRow(attackTitle, -5, att_moveSpeed.ly - att_moveSpeed.h2, string.Empty, "Repair Rate", Mathf.Round(_inspectedHero.repairSpeed*10000f).ToString(), OTTTDAssets.gcol_btnBlue);

		UIO_PrimaryStatFrame statsFrame = createCustomObject<UIO_PrimaryStatFrame>("Primary Stats");
		statsFrame.transform.parent = heroFrame.transform;
		statsFrame.InitFrame(heroFrame, _inspectedHero, true);
		statsFrame.x = heroFrame.borderLeft + statsFrame.w2 + _innerPaddingSide;
		statsFrame.ly = attackTitle.ly + attackTitle.h2 + statsFrame.h2 + _innerPaddingVertical;

		// The arrows are only useful when there is another team member to step to.
		if (GE_GameData.getHeroTeam().Count > 1) {
			_btnPrevHero = createSpriteNamed("gBtnBack");
			_btnPrevHero.transform.parent = heroFrame.transform;
			_btnPrevHero.x = heroFrame.borderLeft + _btnPrevHero.w2 + _innerPaddingSide;
			_btnPrevHero.y = statsFrame.borderTop + _btnPrevHero.h2 + _innerPaddingVertical;
			setObjectInteraction(_btnPrevHero, MGUIInteraction.interactionPhase.all, new System.Action<MGUIInteraction>(prevHero), OTTTDAssets.sfx.sfx_uiSubtleClick, 1.5f, string.Empty);
			
			_btnNextHero = createSpriteNamed("gBtnBack");
			_btnNextHero.transform.parent = heroFrame.transform;
			_btnNextHero.x = heroFrame.borderRight + -_btnNextHero.w2 - _innerPaddingSide;
			_btnNextHero.ly = _btnPrevHero.ly;
			setObjectInteraction(_btnNextHero, MGUIInteraction.interactionPhase.all, new System.Action<MGUIInteraction>(nextHero), OTTTDAssets.sfx.sfx_uiSubtleClick, 1.5f, string.Empty);
			
			// The next arrow reuses the back sprite, mirrored with an x scale of -1.
			_btnNextHero.transform.localScale = new Vector3(-1, 1, 1);
			_btnPrevHero.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove();
			_btnNextHero.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove();

			UI_Transition_Item.TemplateButton( _btnPrevHero.gameObject, false, 0.6f);
			UI_Transition_Item.TemplateButton( _btnNextHero.gameObject, false, 0.6f);

		}

		UI_Transition_Item.TemplatePanel( _loadoutFrame.gameObject );
		UI_Transition_Item.TemplateButton( skillsBtn.gameObject, true, 0.6f );
		UI_Transition_Item.TemplatePanel( loadoutItems );
		UI_Transition_Item.TemplatePanel( statsFrame.gameObject );
		UI_Transition_Item.TemplatePanel( att_attackSpeed.gameObject, att_criticalChance.gameObject, att_damageRange.gameObject, att_moveSpeed.gameObject, att_repair.gameObject );
		TriggerUiAnimations();
		
	}
	
	/// <summary>
	/// Builds the skill screen for _inspectedHeroData: a skills frame two thirds wide holding a 4x4
	/// grid of nodes, an information frame for the selected skill, and a reset button priced in
	/// gems. Page tracking runs only for a fresh open. trainSkill passes the trained skill's name,
	/// so the rebuild selects that skill again.
	/// </summary>
	private void buildSkillTree(string selectedSkill = "") {
		_zStack = -50f;
		currentScreen = ENUM_CurrentScreen.skills;
		
		if (selectedSkill == string.Empty) {
			CALVAVEX_Tracking.Page("Skill Tree - " + _inspectedHeroData.heroClass.ToString());
		} else {
			
		}
		
		clearSubSectionItems();
		
		createBaseElementsWithScreenTitle(_inspectedHeroData.heroName.ToUpper(), false, true);
		
		setSkillPoints(_inspectedHeroData.getNumUnspentSkillPoints());
		
		// A tree reached from a skill notification goes back to level select; otherwise back
		// returns to the inspector.
		if (_customInput == "skillNotification") {
			backFunction = ENUM_BackFunction.toLevelSelect;
		} else {
			backFunction = ENUM_BackFunction.backToHeroView;
		}
		
		_skillsFrame = createCustomObject<UIO_SlicedPanel>("skillsFrame");
		_skillsFrame.initObject("gFrameWithTitle", "SKILLS", GetPanelThirdWidth() * 2, GetFullPanelHeight(), OTTTDAssets.gcol_btnBlue, 0f, 0f);
		_skillsFrame.lx = leftBorder + _skillsFrame.w2 + _paddingSide;
		_skillsFrame.ly = bottomBorder + _skillsFrame.h2 + _paddingVertical;
		_inspectedHeroItems.Add(_skillsFrame);
		
		_infoFrame = createCustomObject<UIO_SlicedPanel>("infoFrame");
		_infoFrame.initObject("gFrameWithTitle", "INFORMATION", GetPanelThirdWidth(), _skillsFrame.h, OTTTDAssets.gcol_btnBlue, 0f, 0f);
		_infoFrame.lx = rightBorder - _infoFrame.w2 - _paddingSide;
		_infoFrame.ly = _skillsFrame.ly;
		_inspectedHeroItems.Add(_infoFrame);
		
		MGSpriteString nothingSelected = createCustomObject<MGSpriteString>("nothingSelected");
		nothingSelected.transform.parent = _infoFrame.transform;
		nothingSelected.LPZ();
		nothingSelected.alignment = MGSpriteString.stringAlignment.center;
		nothingSelected.setString("[SELECT A SKILL]", "font_OTTTD_body", OTTTDAssets.gcol_btnBlue, true);
		_skillInfoFrameItems.Add(nothingSelected);
		
		// The reset costs one gem per 9 points spent, using integer division: 45 points in total
		// with 0 unspent gives 5, while 8 spent gives 0. Heroes below level 7 always pay 1, and
		// the price is capped at 10. With a cost of 0, no reset button is drawn.
		_resetSkillCost = (_inspectedHeroData.getTotalSkillPointsByLevel(_inspectedHeroData.HeroLevel) - _inspectedHeroData.getNumUnspentSkillPoints()) / 9;
		if(_inspectedHeroData.getHeroLevel() < 7) {
			_resetSkillCost = 1;
		}
		
		if ( _resetSkillCost > 10) {
			_resetSkillCost = 10;
		}
		
		if (_resetSkillCost > 0) {
			MGBaseObject resetSkills = createLabeledRectangularBtn("RESET SKILLS", OTTTDAssets.gcol_btnBlue, OTTTDAssets.gcol_btnTextLabelDarkBlue);
			resetSkills.transform.parent = _skillsFrame.transform;
			resetSkills.lx = _skillsFrame.w2 - resetSkills.w2;
			resetSkills.ly = _skillsFrame.h2 - resetSkills.h2;
			resetSkills.lz = -5f;
			
			_skillInfoFrameItems.Add(resetSkills);
			
			MGSpriteString cost = createCustomObject<MGSpriteString>("currencyClip_Gems");
			cost.transform.parent = _skillsFrame.transform;
			cost.alignment = MGSpriteString.stringAlignment.right;
			// The cost is drawn red when the player's gems are below the price.
			cost.setString(_resetSkillCost.ToString("#,##0"), "font_OTTTD_heading", (GE_GameData.getNumGems() >= _resetSkillCost)? Color.white : OTTTDAssets.gcol_uiRed, true);
			cost.x = resetSkills.borderLeft - 10;
			cost.y = resetSkills.y;
			cost.lz = -10f;
			
			_skillInfoFrameItems.Add(cost);
			
			MGBaseObject icon = createSpriteNamed("gGemIcon");
			icon.transform.parent = _skillsFrame.transform;
			icon.lx = cost.lx - cost.stringWidth - icon.w2 + 5;
			icon.y = cost.y;
			icon.lz = - 10f;
			
			_skillInfoFrameItems.Add(icon);
			Rect clickRect;
			
			clickRect = new Rect();
			clickRect.width = resetSkills.w * 1.1f;
			clickRect.height = resetSkills.h * 2f;
			clickRect.center = resetSkills.transform.position;
			
		    // intVal carries the price, or -1 when the player could not afford it at build time;
		    // RespecSkills refuses -1.
		    setObjectInteraction(resetSkills, MGUIInteraction.interactionPhase.all, new System.Action<MGUIInteraction> (RespecSkills), clickRect, OTTTDAssets.sfx.sfx_uiPositive, string.Empty,  (GE_GameData.getNumGems() >= _resetSkillCost)? _resetSkillCost : -1);
			
			UI_Transition_Item.TemplateButton( resetSkills.gameObject, false, 0.6f );
		}
		
		// Each class fills four columns (the first number) with four rows (the second). Row 1 of
		// every column is forced unlocked and is the lowest on screen. Nodes are created column by
		// column in row order, so each later node unlocks when the node in the row before it is in
		// the hero's skillRanks (see createSkillNode). If a lookup returns null, createSkillNode
		// creates nothing for that cell.
		switch (_inspectedHeroData.heroClass) {
		case GE_HeroDataFile.ENUM_HeroClass.assault:
			createSkillNode(GE_GameData.getPassiveSkillByName("endurance"), 1, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("thickSkin"), 1, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("rapidHealing"), 1, 3);
			createSkillNode(GE_GameData.getActiveAbilityByName("rebounder"), 1, 4);
			
			createSkillNode(GE_GameData.getActiveAbilityByName("healWave"), 2, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("reloadAdept"), 2, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("quickFoot"), 2, 3);
			createSkillNode(GE_GameData.getPassiveSkillByName("fieldMedic"), 2, 4);
			
			createSkillNode(GE_GameData.getActiveAbilityByName("berserk"), 3, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("energyAdept"), 3, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("pointBlank"), 3, 3);
			createSkillNode(GE_GameData.getActiveAbilityByName("berserkWave"), 3, 4);
			
			createSkillNode(GE_GameData.getActiveAbilityByName("shockWave"), 4, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("frontLine"), 4, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("farSight"), 4, 3);
			createSkillNode(GE_GameData.getPassiveSkillByName("vengeance"), 4, 4);
			break;
		case GE_HeroDataFile.ENUM_HeroClass.bombardier:
			createSkillNode(GE_GameData.getPassiveSkillByName("endurance"), 1, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("rapidHealing"), 1, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("fireproof"), 1, 3);
			createSkillNode(GE_GameData.getPassiveSkillByName("hqDefender"), 1, 4);
			
			createSkillNode(GE_GameData.getActiveAbilityByName("firebomb"), 2, 1, true, true);
			createSkillNode(GE_GameData.getActiveAbilityByName("electrobomb"), 2, 2);
			createSkillNode(GE_GameData.getActiveAbilityByName("fragbomb"), 2, 3);
			createSkillNode(GE_GameData.getActiveAbilityByName("deathpocalypse"), 2, 4);
			
			createSkillNode(GE_GameData.getPassiveSkillByName("fireAdept"), 3, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("impactAdept"), 3, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("energyAdept"), 3, 3);
			createSkillNode(GE_GameData.getPassiveSkillByName("bombWhisperer"), 3, 4);
			
			createSkillNode(GE_GameData.getPassiveSkillByName("reloadAdept"), 4, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("farSight"), 4, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("unstable"), 4, 3);
			createSkillNode(GE_GameData.getPassiveSkillByName("nowhereToRun"), 4, 4);
			break;
		case GE_HeroDataFile.ENUM_HeroClass.engineer:
			createSkillNode(GE_GameData.getPassiveSkillByName("endurance"), 1, 1, true, true);
			createSkillNode(GE_GameData.getActiveAbilityByName("shieldDeploy"), 1, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("autoShield"), 1, 3);
			createSkillNode(GE_GameData.getActiveAbilityByName("shieldWave"), 1, 4);
		
			createSkillNode(GE_GameData.getActiveAbilityByName("remoteRepair"), 2, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("mechanic"), 2, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("repairRange"), 2, 3);
			createSkillNode(GE_GameData.getActiveAbilityByName("repairWave"), 2, 4);
		
			createSkillNode(GE_GameData.getActiveAbilityByName("ultratower"), 3, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("impactAdept"), 3, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("farSight"), 3, 3);
			createSkillNode(GE_GameData.getPassiveSkillByName("mgAdept"), 3, 4);
		
			createSkillNode(GE_GameData.getPassiveSkillByName("surgeArrest"), 4, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("hqDefender"), 4, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("quickFoot"), 4, 3);
			createSkillNode(GE_GameData.getPassiveSkillByName("ultramechanic"), 4, 4);
			break;
		case GE_HeroDataFile.ENUM_HeroClass.recon:
			createSkillNode(GE_GameData.getActiveAbilityByName("cloak"), 1, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("sneak"), 1, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("endurance"), 1, 3);
			createSkillNode(GE_GameData.getActiveAbilityByName("cloakingField"), 1, 4);
		
			createSkillNode(GE_GameData.getActiveAbilityByName("markEnemy"), 2, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("advancedRunner"), 2, 2);
			createSkillNode(GE_GameData.getActiveAbilityByName("airSupport"), 2, 3);
			createSkillNode(GE_GameData.getActiveAbilityByName("automark"), 2, 4);
		
			createSkillNode(GE_GameData.getPassiveSkillByName("impactAdept"), 3, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("energyAdept"), 3, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("deadshot"), 3, 3);
			createSkillNode(GE_GameData.getActiveAbilityByName("satCannon"), 3, 4);
		
			createSkillNode(GE_GameData.getPassiveSkillByName("farSight"), 4, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("quickFoot"), 4, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("rapidHealing"), 4, 3);
			createSkillNode(GE_GameData.getPassiveSkillByName("reloadAdept"), 4, 4);
			break;
		case GE_HeroDataFile.ENUM_HeroClass.rocketeer:
			createSkillNode(GE_GameData.getPassiveSkillByName("endurance"), 1, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("quickFoot"), 1, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("rapidHealing"), 1, 3);
			createSkillNode(GE_GameData.getActiveAbilityByName("defenderDrone"), 1, 4);
		
			createSkillNode(GE_GameData.getActiveAbilityByName("jetpack"), 2, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("antiAir"), 2, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("gotBack"), 2, 3);
			createSkillNode(GE_GameData.getPassiveSkillByName("hqGuideAssist"), 2, 4);
		
			createSkillNode(GE_GameData.getActiveAbilityByName("superStrike"), 3, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("advRocketry1"), 3, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("advRocketry2"), 3, 3);
			createSkillNode(GE_GameData.getPassiveSkillByName("incendiaryGibs"), 3, 4);
		
			createSkillNode(GE_GameData.getPassiveSkillByName("fireAdept"), 4, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("reloadAdept"), 4, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("hqDefender"), 4, 3);
			createSkillNode(GE_GameData.getActiveAbilityByName("rocketHell"), 4, 4);
			break;
		case GE_HeroDataFile.ENUM_HeroClass.saboteur:
			createSkillNode(GE_GameData.getPassiveSkillByName("hqDefender"), 1, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("quickFoot"), 1, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("rapidHealing"), 1, 3);
			createSkillNode(GE_GameData.getPassiveSkillByName("endurance"), 1, 4);
		
			createSkillNode(GE_GameData.getActiveAbilityByName("landmine"), 2, 1, true, true);
			createSkillNode(GE_GameData.getActiveAbilityByName("firemine"), 2, 2);
			createSkillNode(GE_GameData.getActiveAbilityByName("disruptionField"), 2, 3);
			createSkillNode(GE_GameData.getPassiveSkillByName("blackhat"), 2, 4);
		
			createSkillNode(GE_GameData.getPassiveSkillByName("pistolGenius"), 3, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("impactAdept"), 3, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("sharpShooter"), 3, 3);
			createSkillNode(GE_GameData.getPassiveSkillByName("ouroboros"), 3, 4);
		
			createSkillNode(GE_GameData.getActiveAbilityByName("cripplingBlast"), 4, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("sabotage"), 4, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("backstab"), 4, 3);
			createSkillNode(GE_GameData.getActiveAbilityByName("ruin"), 4, 4);
			break;
		case GE_HeroDataFile.ENUM_HeroClass.scientist:
			createSkillNode(GE_GameData.getPassiveSkillByName("flameVest"), 1, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("shockVest"), 1, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("bulletVest"), 1, 3);
			createSkillNode(GE_GameData.getPassiveSkillByName("endurance"), 1, 4);
		
			createSkillNode(GE_GameData.getActiveAbilityByName("clone"), 2, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("reloadAdept"), 2, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("sharpShooter"), 2, 3);
			createSkillNode(GE_GameData.getPassiveSkillByName("autoClone"), 2, 4);
		
			createSkillNode(GE_GameData.getPassiveSkillByName("energyAdept"), 3, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("farSight"), 3, 2);
			createSkillNode(GE_GameData.getPassiveSkillByName("currentMaster"), 3, 3);
			createSkillNode(GE_GameData.getActiveAbilityByName("quantumField"), 3, 4);
		
			createSkillNode(GE_GameData.getPassiveSkillByName("quickFoot"), 4, 1, true, true);
			createSkillNode(GE_GameData.getPassiveSkillByName("fieldProfessor"), 4, 2);
			createSkillNode(GE_GameData.getActiveAbilityByName("antirealityBlast"), 4, 3);
			createSkillNode(GE_GameData.getActiveAbilityByName("badPotion"), 4, 4);
			break;
				
		}
		
		int totalSkillPoints = 0;
		foreach (UIO_SkillTreeNode _skillNode in _skillNodes) {
			totalSkillPoints += _skillNode.skill.getMaxRank() * _skillNode.skill.getSkillCost(_inspectedHeroData.heroClass);	
		}
		
		// After a training rebuild, the node with the trained name is selected again so the info
		// panel shows its new rank.
		if (selectedSkill != null) {
			foreach (UIO_SkillTreeNode _skillNode in _skillNodes) {
				if (_skillNode.skill.skillName == selectedSkill) {
					selectSkill(_skillNode);
				}
			}
		}
		
		UI_Transition_Item.TemplatePanel( _infoFrame.gameObject, _skillsFrame.gameObject );
		UI_Transition_Item.TemplatePanelContent( UI_Transition_Item.eDir.lt, _skillsFrame.objTitle.transform.gameObject );
		UI_Transition_Item.TemplatePanelContent( UI_Transition_Item.eDir.lt, _infoFrame.objTitle.transform.gameObject );
		TriggerUiAnimations();
	}
	
	/// <summary>
	/// Checks the gem count again at release time, so a price that became unaffordable after the
	/// tree was built still cannot be confirmed. The reset itself waits for the confirmation popup.
	/// </summary>
	private void RespecSkills (MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			if (uiInteraction.intVal == -1 || uiInteraction.intVal > GE_GameData.getNumGems()) return;
			
			createConfirmationPopup("RESET SKILL POINTS", "This will reset skill points for reassignment at the cost of " + uiInteraction.intVal + " Gems. Are you sure?", "RESET", new Action<int>(ConfirmResetSkills), "CANCEL", null);
			
		}
	}
	
	/// <summary>
	/// Charges _resetSkillCost gems and wipes every trained skill. It then gives back the class's
	/// first ability, equips it in slot A and empties slot B, so the hero keeps one usable ability.
	/// Transitions are switched off before the rebuild, and the team is saved after it.
	/// </summary>
	private void ConfirmResetSkills (int confirmed) {
		UI_Transition_Item._triggerTransitions = false;
		GE_GameData.spendGems(_resetSkillCost);
		
		_inspectedHeroData.skillRanks.Clear();
		_inspectedHeroData.addSkillBySkillName(GE_GameData.GetFirstAbilityName(_inspectedHeroData.heroClass));
		_inspectedHeroData.equippedAbilityID_A = GE_GameData.GetFirstAbilityName(_inspectedHeroData.heroClass);
		_inspectedHeroData.equippedAbilityID_B = string.Empty;
		
		buildSkillTree();
				
		GE_GameData.dataSave_heroTeam();
		
		CALVAVEX_Tracking.Event("UI", "Skill Reset", _inspectedHeroData.heroClass.ToString(), -1);
	}
	
	/// <summary>
	/// Slot 0 writes ability A and slot 1 ability B. Any other slot changes nothing but still saves
	/// and rebuilds the inspector.
	/// </summary>
	public void swapSkill(string skillName, int inSlot) {
		if (inSlot == 0) {
			_inspectedHeroData.equippedAbilityID_A = skillName;
		}
		
		if (inSlot == 1) {
			_inspectedHeroData.equippedAbilityID_B = skillName;
		}
		
		GE_GameData.dataSave_heroTeam();
		
		buildHeroView();
	}
	
	/// <summary>
	/// Only taps on a UIO_SkillTreeNode select; the info-panel copy is created without interaction
	/// and never reaches here.
	/// </summary>
	public void selectSkillHandler(MGUIInteraction uiInteraction) {
		ResetZStack();
		_zStack = _zStack - 50f;
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			UIO_SkillTreeNode selectedNode = uiInteraction.parentObj as UIO_SkillTreeNode;
			if (selectedNode != null) {
				selectSkill(selectedNode);
			}
		}
	}
	
	/// <summary>
	/// Redraws the information panel for one node. It removes the previous panel items, hides every
	/// node's selection frame, shows this node's frame, and tints the panel with the active or
	/// passive colour. It then stacks a large copy of the node, the type, the description, the
	/// cost, and the current and next level stats, finishing with a TRAIN button or a disabled
	/// label. Each text block is placed below the previous one using its stringHeight.
	/// </summary>
	public void selectSkill(UIO_SkillTreeNode inNode) {
		ResetZStack();
		_zStack = _zStack - 50f;
		
		// Without an info frame (not on the skill screen) nothing is removed or drawn.
		if(_infoFrame != null) {
			foreach ( MGBaseObject _infoFrameItem in _skillInfoFrameItems) {
				_infoFrameItem.destruct();	
			}
			
			_skillInfoFrameItems.Clear();
			
			// A null node leaves the panel empty once the old items are gone.
			if (inNode != null) {
				if(_skillNodes != null)
				foreach (UIO_SkillTreeNode node in _skillNodes) {
					node.nodeFrameSelected.visible = false;	
				}
				
				Color primColor = OTTTDAssets.gcol_ref_passiveSkillColor;
				if (inNode.skill.getIsActive()) {
					primColor = OTTTDAssets.gcol_ref_activeSkillColor;
				}
				
				_infoFrame.setColor(primColor);
				inNode.nodeFrameSelected.visible = true;
				
				string skillName = MGTools.ToUpperFromCamelCase(inNode.skill.skillName);
				// A non-empty display name wins over the camel-case skill name converted to upper
				// case.
				if (inNode.skill.getDisplayName() != string.Empty) {
					skillName = inNode.skill.getDisplayName();
				}
				_infoFrame.objTitle.alignment = MGSpriteString.stringAlignment.center;
				_infoFrame.objTitle.lx = 0;
				_infoFrame.objTitle.setString(skillName, "font_OTTTD_subHeading", primColor, true);
				
				// Clearing _lastSkillName stops the copy from inheriting the chain unlock, so its
				// lock state comes only from forceUnlock = !inNode.isLocked. showName false keeps
				// it out of _skillNodes, forceActive shows its selection frame, and canInteract
				// false makes it ignore taps.
				_lastSkillName = string.Empty;
				UIO_SkillTreeNode skillCopy = createSkillNode(inNode.skill, 0, 0, false, !inNode.isLocked, true, false);
				skillCopy.transform.parent = _infoFrame.transform;
				skillCopy.LPZ();
				skillCopy.ly = _infoFrame.h / 2 - skillCopy.h / 2 - 80;
				
				_skillInfoFrameItems.Add(skillCopy);
				
				float stackY;
				float textPadX = 20f;
				MGSpriteString.stringAlignment alignType = MGSpriteString.stringAlignment.left;
				MGSpriteString skillType = createCustomObject<MGSpriteString>("skillDescription");
				skillType.transform.parent = _infoFrame.transform;
				skillType.x = (alignType == MGSpriteString.stringAlignment.left)? _infoFrame.borderLeft + 10 : _infoFrame.x;
				skillType.ly = skillCopy.ly - skillCopy.h2 - 30;
				skillType.alignment = alignType;
				skillType.lineWidth = _infoFrame.w - textPadX * 2;
				skillType.setString(((inNode.skill.getIsActive())? "ACTIVE ABILITY" : "PASSIVE SKILL"), "font_OTTTD_subHeading", primColor, true);
				
				_skillInfoFrameItems.Add(skillType);
				
				MGSpriteString theText = createCustomObject<MGSpriteString>("skillDescription");
				theText.transform.parent = _infoFrame.transform;
				theText.LPZ();
				theText.x = (alignType == MGSpriteString.stringAlignment.left)? _infoFrame.borderLeft + 10 : _infoFrame.x;
				theText.ly = skillType.lBorderBottom - 20f;
				theText.alignment = alignType;
				theText.lineWidth = _infoFrame.w - textPadX * 2;
				theText.setString((inNode.isLocked)? "[LOCKED]" : MGTools.ToSentenceCase(inNode.skill.getSkillDescription()), "font_OTTTD_subHeading", primColor, true);
				
				_skillInfoFrameItems.Add(theText);
				
				// stackY starts under the description and moves down after each element.
				stackY = theText.borderBottom - theText.stringHeight;
				
				if (!inNode.isLocked) {
					
					// The training cost is shown only while the skill is below its maximum rank.
					if (inNode.skill.skillRank < inNode.skill.getMaxRank()) {
						
						MGSpriteString skillTraining = createCustomObject<MGSpriteString>("skillCost");
						skillTraining.transform.parent = _infoFrame.transform;
						skillTraining.LPZ();
						skillTraining.alignment = alignType;
						skillTraining.lx = theText.lx;
						skillTraining.y = stackY;
						skillTraining.setString("COST: " + inNode.skill.getSkillCost(_inspectedHeroData.heroClass).ToString(), "font_OTTTD_subHeading", Color.white, true);
						
						_skillInfoFrameItems.Add(skillTraining);
						
						stackY = skillTraining.y - skillTraining.stringHeight;
					}
					
					
					if (inNode.skill.getStatsListCurrent() != null) {
						MGSpriteString statsLabelCurrent = createCustomObject<MGSpriteString>("currentLevelStats");
						statsLabelCurrent.transform.parent = _infoFrame.transform;
						statsLabelCurrent.LPZ();
						statsLabelCurrent.alignment = alignType;
						statsLabelCurrent.lx = theText.lx;
						statsLabelCurrent.y = stackY;
						statsLabelCurrent.setString("CURRENT LEVEL:", "font_OTTTD_subHeading", primColor, true);
						
						_skillInfoFrameItems.Add(statsLabelCurrent);
						
						stackY = statsLabelCurrent.y - statsLabelCurrent.stringHeight;
						
						int i = 0;
						for (; i < inNode.skill.getStatsListCurrent().Count ; i++) {
							MGSpriteString statCurrent = createCustomObject<MGSpriteString>("statCurrent");
							statCurrent.transform.parent = _infoFrame.transform;
							statCurrent.LPZ();
							statCurrent.alignment = alignType;
							statCurrent.lx = theText.lx;
							statCurrent.y = stackY;
						
							_skillInfoFrameItems.Add(statCurrent);
							
							// An untrained skill shows '[UNTRAINED]' once and leaves the loop,
							// however long the list is.
							if (inNode.skill.skillRank == 0) {
								statCurrent.setString("[UNTRAINED]", "font_OTTTD_body", primColor, true);
								stackY = statCurrent.y - statCurrent.stringHeight;
								break;
							}
							statCurrent.setString(MGTools.ToCapitalCase(inNode.skill.getStatsListCurrent()[i]), "font_OTTTD_body", primColor, true);
							stackY = statCurrent.y - statCurrent.stringHeight;
						}
						
						stackY -= 10f;
						
						// The next-level block appears only when there is a next level, that is
						// below maximum rank.
						if (inNode.skill.getStatsListNext() != null) {
							
							if (inNode.skill.skillRank < inNode.skill.getMaxRank()) {
								MGSpriteString statsLabelNext = createCustomObject<MGSpriteString>("nextLevelStats");
								statsLabelNext.transform.parent = _infoFrame.transform;
								statsLabelNext.LPZ();
								statsLabelNext.alignment = alignType;
								statsLabelNext.lx = theText.lx;
								statsLabelNext.y = stackY;
								statsLabelNext.setString("NEXT LEVEL:", "font_OTTTD_subHeading", primColor, true);
								
								_skillInfoFrameItems.Add(statsLabelNext);
								
								stackY = statsLabelNext.y - statsLabelNext.stringHeight;
								
								
								i = 0;
								for (; i < inNode.skill.getStatsListNext().Count ; i++) {
									MGSpriteString statNext = createCustomObject<MGSpriteString>("statNext");
									statNext.transform.parent = _infoFrame.transform;
									statNext.LPZ();
									statNext.alignment = alignType;
									statNext.lx = theText.lx;
									statNext.y = stackY;
									
								
									_skillInfoFrameItems.Add(statNext);
										
									statNext.setString(MGTools.ToCapitalCase(inNode.skill.getStatsListNext()[i]), "font_OTTTD_body", primColor, true);
									stackY = statNext.y - statNext.stringHeight;
								}
							}
						}
					}
					
					stackY -= 10f;
				}
				
				
				// Later checks override earlier ones, so the label priority is SKILL LOCKED, then
				// MAX RANK, then NOT ENOUGH POINTS. A locked skill the hero also cannot afford
				// shows 'SKILL LOCKED'.
				bool useStandardBtn = true;
				string overideString = string.Empty;
				if (_inspectedHeroData.getNumUnspentSkillPoints() < inNode.skill.getSkillCost(_inspectedHeroData.heroClass)) {
					useStandardBtn = false;
					overideString = "NOT ENOUGH POINTS";
				}
				
				if (inNode.skill.skillRank >= inNode.skill.getMaxRank()) {
					useStandardBtn = false;
					overideString = "MAX RANK";
				}
				
				if (inNode.isLocked) {
					useStandardBtn = false;
					overideString = "SKILL LOCKED";
				}	
				
				MGBaseObject trainBtn;
				
				
				if (useStandardBtn) {
					trainBtn = createFittedLabeledRectangularBtn("TRAIN", Color.white, OTTTDAssets.gcol_btnTextLabelDarkBlue, _infoFrame);
				} else {
					trainBtn = createFittedLabeledRectangularBtn(overideString, OTTTDAssets.gcol_btnTextLabelDarkBlue, OTTTDAssets.gcol_btnBlue, _infoFrame, false, 20, 1.4f, string.Empty, "gRectangularBtnB");
				}
				
				trainBtn.LPZ();
				trainBtn.y = _infoFrame.borderBottom + trainBtn.h2 + 10;
				_skillInfoFrameItems.Add(trainBtn);
				
				// Only the standard TRAIN button gets a handler; its stringVal carries the skill
				// name to trainSkill. The other buttons are labels only.
				if (useStandardBtn) {
					setObjectInteraction(trainBtn, MGUIInteraction.interactionPhase.all, new System.Action<MGUIInteraction>(trainSkill), OTTTDAssets.sfx.sfx_uiSkillUp, 1.1f, inNode.skill.skillName);
				}
				
				CALVAVEX_Tracking.Event("UI", "View",inNode.skill.skillName, inNode.skill.skillRank);
			}
		}
		
	}
	
	/// <summary>
	/// Calls addSkillBySkillName once for each node's skill and then rebuilds the tree. Nothing is
	/// saved here.
	/// </summary>
	public void trainAllSkills() {
		if (_skillNodes != null && _inspectedHeroData != null) {
			for (int i=0;i<_skillNodes.Count;i++) {
				_inspectedHeroData.addSkillBySkillName(_skillNodes[i].skill.skillName);
			}
		}
		
		buildSkillTree();
	}
	
	/// <summary>
	/// Replaces the first node with the given name. A new node is made at the same column and row,
	/// then the old one is destroyed and removed. The new node ends up last in _skillNodes, and its
	/// chain unlock is judged against whatever _lastSkillName and _lastSkillColumn hold at that
	/// moment.
	/// </summary>
	private void rebuildSkillNodeByName(string inName, bool alsoSelect = false) {
		for (int i=0;i<_skillNodes.Count;i++) {
			if (_skillNodes[i].skill.skillName == inName) {
				
				print ("rebuilding node");
				UIO_SkillTreeNode newNode = createSkillNode(_skillNodes[i].skill, _skillNodes[i].column, _skillNodes[i].row);
				_skillNodes[i].destruct();
				_skillNodes.Remove(_skillNodes[i]);
				if (alsoSelect) {
					selectSkill(newNode);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Creates one node inside _skillsFrame at a 1-based column and row. The hero's own copy of the
	/// skill from skillRanks replaces the catalogue one when present, so rank checks reflect
	/// training. A node is unlocked if it is forced, if the previous node was in the same column
	/// and is trained, or if this skill itself is in skillRanks. Locked nodes get a lock icon and
	/// 75% transparency. Unlocked nodes get a name, an 'r/max' rank, an icon and, below maximum
	/// rank, a cost circle. The node is recorded as the last one created.
	/// </summary>
	private UIO_SkillTreeNode createSkillNode(GE_HeroSkill inSkill, int column, int row, bool showName = true, bool forceUnlock = false, bool forceActive = false, bool canInteract = true) {
		
		
		// Callers must allow for null: no node is created and the chain state is left unchanged.
		if (inSkill == null) {
			return null;	
		}
		
		if (_inspectedHeroData.skillRanks.ContainsKey(inSkill.skillName)) {
			inSkill = _inspectedHeroData.skillRanks[inSkill.skillName];
		}
		
		if (_skillNodes == null) {
			_skillNodes = new List<UIO_SkillTreeNode>();
		}
		
		Color primColor = OTTTDAssets.gcol_ref_passiveSkillColor;
		if (inSkill.getIsActive()) {
			primColor = OTTTDAssets.gcol_ref_activeSkillColor;	
		}
		
		bool isLocked = true;
		
		
		
		if (forceUnlock) {
			isLocked = false;	
		} else if ((_lastSkillName != string.Empty) && _inspectedHeroData.skillRanks.ContainsKey(_lastSkillName) && (_lastSkillColumn == column)) {
			isLocked = false;
		} else if (_inspectedHeroData.skillRanks.ContainsKey(inSkill.skillName)) {
			isLocked = false;	
		}
			
		
		Color lockColorMult;

		if (isLocked) {
			lockColorMult = OTTTDAssets.gcol_transparency75;
		} else {
			lockColorMult = Color.white;
		}
		
		UIO_SkillTreeNode skillNode = createCustomObject<UIO_SkillTreeNode>("skillNode_" + inSkill.skillName);
		skillNode.skill = inSkill;
		skillNode.isLocked = isLocked;
		skillNode.column = column;
		skillNode.row = row;
		skillNode.transform.parent = _skillsFrame.transform;
		skillNode.LPZ();
		
		// columnWidth is a quarter of the frame width: with a width of 800 it is 200, so column 1
		// lands at -400 + 200 - 100 = -300 and column 4 at 300. Rows split the height left after
		// the 90-unit band the same way, counted from the bottom. With a height of 490, row 1 sits
		// at -172.5 and row 4 at 127.5.
		float rowheight = 90f;
		float columnWidth = _skillsFrame.w / 4;
		float rowWidth = (_skillsFrame.h - rowheight) / 4;
		skillNode.lx = -(_skillsFrame.w / 2) + columnWidth * column - columnWidth / 2;
		skillNode.ly = -((_skillsFrame.h - rowheight) / 2) + rowWidth * row - rowWidth / 2 - rowheight / 4;
		
		// Frame sprite: locked nodes get the variant without a line; unlocked nodes get the AA
		// variant once trained (rank above 0) and the plain one at rank 0.
		if (isLocked) {
			skillNode.nodeFrame = createSpriteNamed("gSkillTreeItemNoLine");
		} else {
			if (inSkill.skillRank > 0) {
				skillNode.nodeFrame = createSpriteNamed("gSkillTreeItemAA");
			} else {
				skillNode.nodeFrame = createSpriteNamed("gSkillTreeItem");
			}
		}
		
		skillNode.nodeFrame.transform.parent = skillNode.transform;
		skillNode.nodeFrame.LPZ();
		
		// The selection frame is slightly larger than the node and stays hidden unless
		// forceActive; selectSkill toggles it later.
		skillNode.nodeFrameSelected = (isLocked)? createSpriteNamed("gSkillTreeItemNoLine") : createSpriteNamed("gSkillTreeItem");
		skillNode.nodeFrameSelected.transform.parent = skillNode.transform;
		skillNode.nodeFrameSelected.transform.localScale = Vector3.one * 1.075f;
		skillNode.nodeFrameSelected.LPZ();
		skillNode.nodeFrameSelected.visible = forceActive;
		
		
		if (isLocked) {
			MGBaseObject lockObj = createSpriteNamed("gIconLevelLock");
			lockObj.transform.parent = skillNode.transform;
			lockObj.LPZ();
			
			if (canInteract) {
				setObjectInteraction(skillNode, MGUIInteraction.interactionPhase.all, new System.Action<MGUIInteraction>(selectSkillHandler), OTTTDAssets.sfx.sfx_uiSubtleClick, 1.5f, string.Empty);
			}
		}   else {
			if (showName) {
				MGSpriteString skillLabel = createCustomObject<MGSpriteString>("skillName");
				skillLabel.transform.parent = skillNode.transform;
				skillLabel.LPZ();
				string skillName = inSkill.getDisplayName();
				
				skillLabel.alignment = MGSpriteString.stringAlignment.center;
				skillLabel.setString(skillName, "font_OTTTD_subHeading" , primColor, true);
				skillLabel.transform.localScale = Vector3.one * 0.75f;
				
				skillLabel.lx = 0;
				skillLabel.ly = -(skillNode.nodeFrame.h / 2) - skillLabel.stringHeight / 2 - 5;
				skillLabel.lz = -1f;
			}
			
				MGSpriteString skillRank = createCustomObject<MGSpriteString>("rankDisplay");
				skillRank.transform.parent = skillNode.transform;
				skillRank.LPZ();
				skillRank.setString(inSkill.skillRank + "/" + inSkill.getMaxRank().ToString(), "font_OTTTD_subHeading", primColor, true);
				skillRank.lx = -skillNode.nodeFrame.w / 2 + 10;
				skillRank.ly = -skillNode.nodeFrame.h / 2 + skillRank.stringHeight / 2 + 7;
				
				string iconToLoad = "gSkillIconNotFound";
				
				if (MGAtlasLoader.checkSpriteExists(inSkill.getSkillIcon())) {
					iconToLoad = inSkill.getSkillIcon();
				} else {
					// Logs only when the skill names a custom icon that the atlas lacks, not when
					// it already asks for the fallback.
					if (inSkill.getSkillIcon() != "gSkillIconNotFound") {
						Debug.Log("### NB: skillData is specifying a custom icon sprite, but it doesn't exist: " + inSkill.getSkillIcon());
					}
				}
				
				MGBaseObject skillIcon = createSpriteNamed(iconToLoad);
				// A sprite created as 'gIconNotFound' is shrunk to 66%.
				if (skillIcon.spriteData.spriteName == "gIconNotFound") {
					skillIcon.transform.localScale = Vector3.one * 0.66f;
				}
				skillIcon.transform.parent = skillNode.transform;
				skillIcon.LPZ();
				skillIcon.ly = 18f;
				
				if (canInteract) {
					setObjectInteraction(skillNode, MGUIInteraction.interactionPhase.all, new System.Action<MGUIInteraction>(selectSkillHandler), OTTTDAssets.sfx.sfx_uiSubtleClick, 1.25f, string.Empty);
				}
				
				UI_Transition_Item.TemplatePanelContent( UI_Transition_Item.eDir.lt, skillRank.gameObject );
			
			skillIcon.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove(0.2f, new Vector2(0, 24f), 0.9f, 0.2f );
			
			UI_Transition_Item.TemplateButton( skillIcon.gameObject, true, 0.6f );
			
		}
		
		// Fade delay in reading order: row 2, column 3 gives 1 * 4 + 2 = 6, which is 0.12 s; row
		// 1, column 1 starts at once.
		int iTotal = (row-1) * 4 + (column-1);
		skillNode.gameObject.AddComponent<UI_Transition_Item>().SetFadeMove(iTotal * 0.02f, new Vector2(0, 16f), 0.8f, 0.1f );
		
		
		// Only named nodes are tracked, which keeps the info-panel copy out of selection and
		// search.
		if (showName) {
			_skillNodes.Add(skillNode);
		}
		
		// Tints the whole node by skill type; the 75% multiplier fades locked nodes.
		MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn(skillNode.gameObject, primColor * lockColorMult, false);
		
		if (!skillNode.isLocked && skillNode.skill.skillRank < skillNode.skill.getMaxRank()) {
			MGBaseObject skillCircle = createSkillCircle(inSkill.getSkillCost(_inspectedHeroData.heroClass));
			skillCircle.transform.parent = skillNode.transform;
			skillCircle.lx = skillNode.nodeFrame.lBorderRight - skillCircle.w2 - 5;
			skillCircle.ly = skillNode.nodeFrame.lBorderBottom + skillCircle.h2 + 5;
		}
		
		// Feeds the chain unlock of the next node created.
		_lastSkillName = inSkill.skillName;
		_lastSkillColumn = column;
		
		return skillNode;
	}
	
	/// <summary>
	/// Static helper that adds a labelled row under parentObj, creating its objects through the
	/// singleton instance, so this screen must already have been initialised. The row is the
	/// parent's width unless customWidth is non-zero, minus xInset. The value text, and the icon
	/// with it, is added only when itemVal is non-empty; the icon sits 6 units left of the value.
	/// </summary>
	public static MGBaseObject createStatItemRow (MGBaseObject parentObj, float baseLX, float baseLY, string icon, string itemName, string itemVal,  Color inColor, int xInset = 0, float customWidth = 0) {
		
		float rowWidth = parentObj.w;
		if (customWidth != 0f) {
			rowWidth = customWidth;
		}
		
		UIO_StretchedPanel Element = instance.createCustomObject<UIO_StretchedPanel>("Damage Label");
        Element.transform.parent = parentObj.transform;
        Element.initObject("gItemRow", itemName, rowWidth - xInset, inColor, 0f, 0f);
		Element.lx = 0;
		// baseLY is the top edge of the row. The row sits below it by its own h2, so callers can
		// chain rows from the previous row's ly minus h2.
		Element.ly = baseLY - Element.h2;
		
		if (itemVal != string.Empty) {
			
			MGSpriteString dmgVal = instance.createCustomObject<MGSpriteString>("objTitle");
	        dmgVal.transform.parent = Element.transform;
			dmgVal.alignment = MGSpriteString.stringAlignment.right;
			dmgVal.setString(itemVal, "font_OTTTD_body", inColor, true);
			dmgVal.lx = Element.w2 - 7.0f; 
			dmgVal.ly = Element.objTitle.ly;
			
			if (icon != string.Empty) {
				MGBaseObject itemIcon = instance.createSpriteNamed(icon);
				itemIcon.transform.parent = Element.transform;
				itemIcon.lx = dmgVal.lx - itemIcon.w2 - 6;
				itemIcon.ly = Element.objTitle.ly - 5;
			}
		}
		
		return Element;
	}
	#endregion
	
	#region Item Implementations
	/// <summary>
	/// Equips the weapon first. Coins and gems are charged, and the weapon added to inventory, only
	/// when the inventory does not already hold this weapon data, so picking an owned weapon again
	/// costs nothing. The equipped ID is stored, both the weapon inventory and the team are saved,
	/// and the inspector is rebuilt.
	/// </summary>
	public void purchaseWeapon(GE_HeroWeapon inWeaponData, GE_BaseWeapon inWeapon) {
		CALVAVEX_Tracking.Page("Purchase Weapon - " + inWeapon.weaponName);
		
		_inspectedHero.setWeapon(inWeapon, _inspectedHero.handR);
		
		_inspectedHeroCurrentWeapon = inWeapon;
		
		if (!GE_GameData.getWeaponInventory().ContainsValue(inWeaponData)) {
			GE_GameData.spendHeroCoins(inWeapon.calculateCoinCost());
			GE_GameData.spendGems(inWeapon.calculateGemCost());
			
			GE_GameData.addWeaponToInventory(inWeaponData);
			
			UpdateCurrency(GE_GameData.getNumHeroCoins(), GE_GameData.getNumGems());
		}
		
		_inspectedHeroData.equippedWpnID = inWeaponData.uniqueID;
		
		inWeapon.showDamage();
		
		GE_GameData.dataSave_wpnInventory();
		GE_GameData.dataSave_heroTeam();
		
		AchievementManager.AchievementPurchaseWeapon(inWeapon);
		buildHeroView();
	}
	
	/// <summary>
	/// Equips without any charge or inventory change, so only the team needs saving.
	/// </summary>
	public void selectWeapon(GE_HeroWeapon inWeaponData, GE_BaseWeapon inWeapon) {
		_inspectedHero.setWeapon(inWeapon, _inspectedHero.handR);
		
		_inspectedHeroCurrentWeapon = inWeapon;
		
		_inspectedHeroData.equippedWpnID = inWeaponData.uniqueID;
		
		inWeapon.showDamage();
		
		GE_GameData.dataSave_heroTeam();
		
		buildHeroView();
	}
	
	/// <summary>
	/// Shows a candidate weapon in the model's right hand with the rim material, hides the current
	/// one, and remembers which list item asked. _inspectedHeroCurrentWeapon is left unchanged, so
	/// restoreOriginalWeapon can put the equipped weapon back.
	/// </summary>
	public void previewWeapon(GE_BaseWeapon inWeapon, UIO_ListItem listItem) {
		_weaponPreviewListItemSource = listItem;
		
		if (_inspectedHero.getWPN() != null) {
			_inspectedHero.getWPN().gameObject.SetActive(false);
		}
		
		inWeapon.gameObject.SetActive(true);
		if (inWeapon.renderer != null) {
			inWeapon.renderer.material = OTTTDAssets.instance.mat_fx_rim;
		}
		
		_inspectedHero.setWeapon(inWeapon, _inspectedHero.handR);
	}
	
	/// <summary>
	/// Only the list item that started the preview, or a forced call, can restore, so a late call
	/// from another item is ignored. Nothing happens when the model already holds the equipped
	/// weapon or holds none.
	/// </summary>
	public void restoreOriginalWeapon (UIO_ListItem listItem, bool inForce = false) {
		if (_weaponPreviewListItemSource == listItem || inForce) {
			if (_inspectedHero != null && _inspectedHero.getWPN() != _inspectedHeroCurrentWeapon && _inspectedHero.getWPN() != null) {
				_inspectedHero.getWPN().gameObject.SetActive(false);
				
				if (_inspectedHeroCurrentWeapon != null) {
					_inspectedHeroCurrentWeapon.gameObject.SetActive(true);
				}
				
				_inspectedHero.setWeapon(_inspectedHeroCurrentWeapon, _inspectedHero.handR);
			}
		}
	}

	/// <summary>
	/// Same pattern as purchaseWeapon: charge and add to inventory only when not owned, then store
	/// the ID, save and rebuild.
	/// </summary>
	public void purchaseArmour(GE_HeroArmour inArmourData, GE_BaseArmour inArmour) {
		_inspectedHero.setArmour(inArmour);
		
		_inspectedHeroCurrentArmour = inArmour;
		
		if (!GE_GameData.getArmourInventory().ContainsValue(inArmourData)) {
			GE_GameData.spendHeroCoins(inArmour.calculateCoinCost());
			GE_GameData.spendGems(inArmour.calculateGemCost());
			
			GE_GameData.addArmourToInventory(inArmourData);
			
			UpdateCurrency(GE_GameData.getNumHeroCoins(), GE_GameData.getNumGems());
		}
		
		_inspectedHeroData.equippedArmourID = inArmourData.uniqueID;
		
		GE_GameData.dataSave_armourInventory();
		GE_GameData.dataSave_heroTeam();
		
		buildHeroView();
	}
	
	/// <summary>
	/// Equips owned armour with no charge and saves only the team.
	/// </summary>
	public void selectArmour(GE_HeroArmour inArmourData, GE_BaseArmour inArmour) {
		_inspectedHero.setArmour(inArmour);
		
		_inspectedHeroCurrentArmour = inArmour;
		
		_inspectedHeroData.equippedArmourID = inArmourData.uniqueID;
	
		GE_GameData.dataSave_heroTeam();
		
		buildHeroView();
	}
	
	/// <summary>
	/// Opens a list over the loadout panel. It hides the panel, adds a close button and a SHOP or
	/// ACTIVE ABILITIES tab, places a mask occluder above the list, and then fills _itemList.
	/// Everything depends on _loadoutFrame, so nothing is built unless the inspector exists. The
	/// previous list is cleared first, so a second list replaces the first.
	/// </summary>
	private void buildItemList(ENUM_ItemListType inType) {
		clearListView();
		
		ResetZStack();
		_zStack = -500f;
		float baseZStack = _zStack;
		
		if (_loadoutFrame != null) {
			_loadoutFrame.gameObject.SetActive(false);
			
			_btnClose = createSpriteNamed("gBtnListClose");
			_btnClose.lx = _loadoutFrame.lBorderLeft + _btnClose.w2; _btnClose.y = _btnBack.borderBottom - _btnClose.h2 - 15;
			_btnClose.z = baseZStack - 50;
			setObjectInteraction(_btnClose, MGUIInteraction.interactionPhase.all, new System.Action<MGUIInteraction>(closeListview), OTTTDAssets.sfx.sfx_uiSubtleClick, 1.5f, string.Empty);
			
			if (inType != ENUM_ItemListType.ability) {
				_shopTab = createCustomObject<UIO_SlicedPanel>("shopTab");
				_shopTab.initObject("gFrameFilled", "SHOP", _loadoutFrame.w - _btnClose.w, 60f, OTTTDAssets.gcol_uiTeal, 0f, -27.5f);
				_shopTab.lx = _btnClose.lBorderRight + _shopTab.w2;
				_shopTab.ly = _btnClose.ly;
				_shopTab.z = baseZStack;
				_tabYStack = _shopTab.ly - _shopTab.h / 2;
			} else {
				_abilitiesTab = createCustomObject<UIO_SlicedPanel>("abilities tab");
				_abilitiesTab.initObject("gFrameFilled", "ACTIVE ABILITIES", _loadoutFrame.w - _btnClose.w, 60f, OTTTDAssets.gcol_uiTeal, 0f, -27.5f);
				_abilitiesTab.lx = _btnClose.lBorderRight + _abilitiesTab.w2;
				_abilitiesTab.ly = _btnClose.ly;
				_abilitiesTab.z = baseZStack;
				_tabYStack = _abilitiesTab.ly - _abilitiesTab.h / 2;
			}
			
			// A white square with the mask-occluder material on the UIMask layer, placed just
			// under the close button. List entries are moved to the same layer.
			MGBaseObject listOccluder = createSpriteNamed("gWhiteSquare");
			listOccluder.transform.parent = this.transform;
			listOccluder.transform.parent = this.transform;
			listOccluder.z = -575;
			listOccluder.transform.localScale = new Vector3(_loadoutFrame.w / 5, 50, 1);
			listOccluder.x = _loadoutFrame.x;
			listOccluder.y = _btnClose.y - _btnClose.h2 + listOccluder.h2 - _paddingVertical + 4;
			_listOccluder = listOccluder;
			
			MeshRenderer mr = listOccluder.GetComponent<MeshRenderer>();
			if (mr != null) {
				mr.material = OTTTDAssets.instance.mat_maskOccluder;		
			}
			
			listOccluder.gameObject.layer = LayerMask.NameToLayer("UIMask");

			_itemList.centroidX = _loadoutFrame.lx;
			_itemList.itemWidth = _loadoutFrame.w;
			switch (inType) {
			case ENUM_ItemListType.ability:
				//Get Active skills according to class
				int j;
				// Lists every ability of the hero's class and marks as selected any that sits in
				// slot A or B.
				Dictionary<string, Type> abilityDictionary = GE_GameData.getAbilitiesListByClass(_inspectedHeroData.heroClass);
				List<string> keys = new List<string>();
				keys.AddRange(abilityDictionary.Keys);
				for (j = 0; j < keys.Count; j++) {
					GE_BaseActiveAbility activeAbility = GE_GameData.getActiveAbilityByName(keys[j]);
					
					bool selected = false;
					
					if (_inspectedHero.datafile.equippedAbilityID_A == activeAbility.skillName) { selected = true; }
					if (_inspectedHero.datafile.equippedAbilityID_B == activeAbility.skillName) { selected = true; }
					
					if (activeAbility != null) {
						UIO_ListItem uiItem = createListItem(inType, activeAbility.getDisplayName(), selected);
						uiItem.abilityData = activeAbility;
						uiItem.abilitySlot = _pendingAbilitySlot;
						uiItem.heroData = _inspectedHeroData;
					
						uiItem.equippedAlready = (_inspectedHeroData.equippedAbilityID_A == activeAbility.skillName || _inspectedHeroData.equippedAbilityID_B == activeAbility.skillName);
						uiItem.setItemType(UIO_ListItem.ITEM_TYPE.ability);
						uiItem.initItem();
						MGTools.recursiveLayerChange(uiItem.transform, "UIMask");
					}
				}
				break;
			case ENUM_ItemListType.weaponShop:
				switch (_inspectedHeroData.heroClass) {
				case GE_HeroDataFile.ENUM_HeroClass.assault:
					// One entry per quality tier, from 1 to the class's weapon count; saboteur and
					// scientist both use the pistol line. _zStack is reset to -500 before every
					// entry, so each one starts from the same depth.
					for (int i = 0; i < GE_GameData.num_heavy; i ++) {
						_zStack = -500f;
						
						createShopWeaponItem(i + 1, GE_GameData.createHeroWeapon(i + 1, ENUM_weaponClass.heavy));
					}
					break;
				case GE_HeroDataFile.ENUM_HeroClass.bombardier:
					for (int i = 0; i < GE_GameData.num_mortarCannons; i ++) {
						_zStack = -500f;
						
						createShopWeaponItem(i + 1, GE_GameData.createHeroWeapon(i + 1, ENUM_weaponClass.mortar));
					}
					break;
				case GE_HeroDataFile.ENUM_HeroClass.engineer:
					for (int i = 0; i < GE_GameData.num_machineGuns; i ++) {
						_zStack = -500f;
						
						createShopWeaponItem(i + 1, GE_GameData.createHeroWeapon(i + 1, ENUM_weaponClass.machineGun));
					}
					break;
				case GE_HeroDataFile.ENUM_HeroClass.recon:
					for (int i = 0; i < GE_GameData.num_sniperRifles; i ++) {
						_zStack = -500f;
						
						createShopWeaponItem(i + 1, GE_GameData.createHeroWeapon(i + 1, ENUM_weaponClass.sniper));
					}
					break;
				case GE_HeroDataFile.ENUM_HeroClass.rocketeer:
					for (int i = 0; i < GE_GameData.num_rocketLaunchers; i ++) {
						_zStack = -500f;
						
						createShopWeaponItem(i + 1, GE_GameData.createHeroWeapon(i + 1, ENUM_weaponClass.rocketLauncher));
					}
					break;
				case GE_HeroDataFile.ENUM_HeroClass.saboteur:
					for (int i = 0; i < GE_GameData.num_pistols; i ++) {
						_zStack = -500f;
				
						createShopWeaponItem(i + 1, GE_GameData.createHeroWeapon(i + 1, ENUM_weaponClass.pistol));
					}
					break;
				case GE_HeroDataFile.ENUM_HeroClass.scientist:
					for (int i = 0; i < GE_GameData.num_pistols; i ++) {
						_zStack = -500f;
				
						createShopWeaponItem(i + 1, GE_GameData.createHeroWeapon(i + 1, ENUM_weaponClass.pistol));
					}
					break;
				}
				
				// Recolours the shop tab teal after the entries are built.
				MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn(_shopTab.gameObject, OTTTDAssets.gcol_uiTeal, false);
				break;
			case ENUM_ItemListType.armourShop:
				switch (_inspectedHeroData.heroClass) {
				case GE_HeroDataFile.ENUM_HeroClass.assault:
					// One armour entry per quality tier, from 1 to the class's armour count, with
					// the same depth reset as the weapon shop.
					for (int i = 0; i < GE_GameData.num_assaultArmour; i ++) {
						_zStack = -500f;
						
						createShopArmourItem(i + 1, GE_GameData.createHeroArmour(i + 1, ENUM_armourClass.assault));
					}
					break;
				case GE_HeroDataFile.ENUM_HeroClass.bombardier:
					for (int i = 0; i < GE_GameData.num_bombardierArmour; i ++) {
						_zStack = -500f;
						
						createShopArmourItem(i + 1, GE_GameData.createHeroArmour(i + 1, ENUM_armourClass.bombardier));
					}
					break;
				case GE_HeroDataFile.ENUM_HeroClass.engineer:
					for (int i = 0; i < GE_GameData.num_engineerArmour; i ++) {
						_zStack = -500f;
						
						createShopArmourItem(i + 1, GE_GameData.createHeroArmour(i + 1, ENUM_armourClass.engineer));
					}
					break;
				case GE_HeroDataFile.ENUM_HeroClass.recon:
					for (int i = 0; i < GE_GameData.num_reconArmour; i ++) {
						_zStack = -500f;
						
						createShopArmourItem(i + 1, GE_GameData.createHeroArmour(i + 1, ENUM_armourClass.recon));
					}
					break;	
				case GE_HeroDataFile.ENUM_HeroClass.rocketeer:
					for (int i = 0; i < GE_GameData.num_rocketeerArmour; i ++) {
						_zStack = -500f;
						
						createShopArmourItem(i + 1, GE_GameData.createHeroArmour(i + 1, ENUM_armourClass.rocketeer));
					}
					break;
				case GE_HeroDataFile.ENUM_HeroClass.saboteur:
					for (int i = 0; i < GE_GameData.num_saboteurArmour; i ++) {
						_zStack = -500f;
						
						createShopArmourItem(i + 1, GE_GameData.createHeroArmour(i + 1, ENUM_armourClass.saboteur));
					}
					break;
				case GE_HeroDataFile.ENUM_HeroClass.scientist:
					for (int i = 0; i < GE_GameData.num_scientistArmour; i ++) {
						_zStack = -500f;
						
						createShopArmourItem(i + 1, GE_GameData.createHeroArmour(i + 1, ENUM_armourClass.scientist));
					}
					break;
				}
				MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn(_shopTab.gameObject, OTTTDAssets.gcol_uiTeal, false);
				break;
			}
		}
	}
	
	/// <summary>
	/// Entry with no name or data, typed as locked, on the mask layer like the others.
	/// </summary>
	private UIO_ListItem createLockedItem() {
		UIO_ListItem uiItem = createListItem(ENUM_ItemListType.locked, string.Empty, false);
		uiItem.setItemType(UIO_ListItem.ITEM_TYPE.locked);
		uiItem.initItem();
		MGTools.recursiveLayerChange(uiItem.transform, "UIMask");
		
		return uiItem;
	}
	
	/// <summary>
	/// When the player already owns a weapon with the same prefab name, the owned data replaces the
	/// freshly made shop data, so the entry reflects the owned item. The weapon object starts
	/// inactive, and previewWeapon activates it. selected also requires the model to hold a weapon;
	/// equippedAlready only compares prefab names.
	/// </summary>
	private UIO_ListItem createShopWeaponItem(int qualityTier, GE_HeroWeapon inWeapon) {
		
		GE_HeroWeapon newInWeapon = GE_GameData.getWeaponByPrefabName(inWeapon.prefabName);
		if (newInWeapon != null) {
			inWeapon = newInWeapon;	
		}
		
		GE_BaseWeapon weapon = createTypedObjectFromPrefab<GE_BaseWeapon>(OTTTDAssets.instance.getHeroWeaponByName(inWeapon.prefabName));
		weapon.gameObject.SetActive(false);
		weapon.qualityTier = qualityTier;
		
		bool selected = false;
		if (_inspectedHero.getWPN() != null) {
			print("_inspectedHeroData.getWeaponPrefabName(): " + _inspectedHeroData.getWeaponPrefabName());
			print("inWeapon.weaponName: " + inWeapon.prefabName);
			if (_inspectedHeroData.getWeaponPrefabName() == inWeapon.prefabName) {
				selected = true;
			}
		}

		
		UIO_ListItem uiItem = createListItem(ENUM_ItemListType.weaponShop, weapon.weaponName, selected);
		uiItem.setWeaponData(_inspectedHeroData, weapon, inWeapon);
		uiItem.equippedAlready = (inWeapon.prefabName == _inspectedHeroData.getWeaponPrefabName());
		uiItem.setItemType(UIO_ListItem.ITEM_TYPE.weaponShop);
		uiItem.initItem();
		MGTools.recursiveLayerChange(uiItem.transform, "UIMask");
		
		uiItem.gameObject.SetActive(false);
		
		return uiItem;
	}
	
	/// <summary>
	/// Same as the weapon version, using armour prefab names; the armour object starts inactive.
	/// </summary>
	private UIO_ListItem createShopArmourItem(int qualityTier, GE_HeroArmour inArmour) {
		GE_HeroArmour newInArmour = GE_GameData.getArmourByPrefabName(inArmour.prefabName);
		if (newInArmour != null) {
			inArmour = newInArmour;	
		}
		
		GE_BaseArmour armour = createTypedObjectFromPrefab<GE_BaseArmour>(OTTTDAssets.instance.getHeroArmourByName(inArmour.prefabName));
		armour.gameObject.SetActive(false);
		
		armour.qualityTier = qualityTier;
		
		bool selected = false;
		if (_inspectedHero.getArmour() != null) {
			if (_inspectedHeroData.getArmourPrefabName() == inArmour.prefabName) {
				selected = true;	
			}
		}
	
		UIO_ListItem uiItem = createListItem(ENUM_ItemListType.armourShop, armour.armourName, selected);
		uiItem.setArmourData(_inspectedHeroData, armour, inArmour);
		uiItem.equippedAlready = (inArmour.prefabName == _inspectedHeroData.getArmourPrefabName());
		uiItem.setItemType(UIO_ListItem.ITEM_TYPE.armourShop);
		uiItem.initItem();
		MGTools.recursiveLayerChange(uiItem.transform, "UIMask");
		
		uiItem.gameObject.SetActive(false);
				
		return uiItem;
	}
	
	/// <summary>
	/// Builds one list entry. It has a header panel titled inName (orange when selected, teal
	/// otherwise), two side pieces, and a bottom piece scaled to the item's width. The entry is
	/// added to _itemList with the tap and drag handler. The first entry since clearListView
	/// becomes _topListItem and sets both scroll limits to its ly minus 10.
	/// </summary>
	private UIO_ListItem createListItem(ENUM_ItemListType inType, string inName, bool selected = false) {
		float baseZStack = _zStack;
		float stackY = _tabYStack;
		
		UIO_ListItem listItem = createCustomObject<UIO_ListItem>("listItem_" + inType.ToString());
		listItem.lx = _loadoutFrame.lx;
		listItem.z = listItem.z - 10;
		listItem.requireBGItemArrange = true;
		
		Color fColor = OTTTDAssets.gcol_uiTeal;
		
		if (selected) {
			fColor = OTTTDAssets.gcol_btnOrange;	
		}
		
		UIO_SlicedPanel listItemHeader = createCustomObject<UIO_SlicedPanel>("listItemHeader");
		listItemHeader.transform.parent = listItem.transform;
		listItemHeader.initObject("gFrameFilled", inName, _loadoutFrame.w, 30f, fColor, 0f, -12.5f);
		listItemHeader.lx = 0; listItemHeader.ly = 0;
		
		listItem.headerObj = listItemHeader;
		
		MGBaseObject sideA = createSpriteNamed("gShopItemSide");
		sideA.transform.parent = listItem.transform;
		sideA.lx = -listItemHeader.w2 + sideA.w2;
		sideA.ly = listItemHeader.lBorderBottom - sideA.h2;
		

		MGBaseObject sideB = createSpriteNamed("gShopItemSide");
		sideB.transform.parent = listItem.transform;
		sideB.lx = listItemHeader.w2 - sideB.w2;
		sideB.ly = sideA.ly;
		
		listItem.sideAObj = sideA;
		listItem.sideBObj = sideB;
		
		MGBaseObject bottom = createSpriteNamed("gShopItemBottom");
		bottom.transform.parent = listItem.transform;
		bottom.lx = 0;
		bottom.y = sideA.borderBottom;
		bottom.transform.localScale = new Vector3(listItem.w/ bottom.w, 1, 1);
		
		
		listItem.BottomObj = bottom;
		
		if (selected) {
			listItem.setColor(OTTTDAssets.gcol_btnOrange);
		} else {
			listItem.setColor(OTTTDAssets.gcol_uiTeal);
		}
		
		// Adding h2 and then subtracting it leaves ly equal to _tabYStack, so every entry starts
		// at the tab's bottom edge.
		stackY += listItem.h2;
		listItem.ly = stackY - listItem.h2;

		if (_topListItem == null) {
			_topListItem = listItem;
			_itemListScrollMinY = _topListItem.ly - 10;
			_itemListScrollMaxY = _topListItem.ly - 10;
			listItem.anchorY = _itemListScrollMinY;
		}
		
		_itemList.addItem(listItem);
		
		setObjectInteraction(listItem, MGUIInteraction.interactionPhase.all, new System.Action<MGUIInteraction>(listItemInteraction));
		
		float listHeight = listItem.listItemH * _itemList.numItems;
		
		// Once the list is taller than the loadout frame minus 20, the maximum becomes minY +
		// listItemH × count - 384. With minY 50, listItemH 100 and 6 entries this is 50 + 600 -
		// 384 = 266.
		if (listHeight > _loadoutFrame.h - 20) {
			_itemListScrollMaxY = _itemListScrollMinY + listItem.listItemH * _itemList.numItems - 384;
		} else {
		}
		
		// Restores the depth saved at entry, so the next entry starts from the same z.
		_zStack = baseZStack;
		
		listItem.arrangeBGItems();

		listItem.gameObject.SetActive(false);
		
		return listItem;
	}
	
	/// <summary>
	/// 'down' starts drag tracking. 'up' counts as a tap only if the press did not move more than
	/// 10 units. A tap expands the entry after collapsing the others, or collapses it if it was
	/// already open. _listWasDragged is cleared after every phase, ready for the next press.
	/// </summary>
	private void listItemInteraction(MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
			_dragPending = true;
			_dragBuffer = 0;
			_dragSpeed = 0f;
		}
		
				
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			_dragPending = false;
			
			if (!_listWasDragged) {
				UIO_ListItem uiItem = uiInteraction.parentObj as UIO_ListItem;
				if (uiItem != null) {
					if (!uiItem.isExpanded) {
						_itemList.collapseList();
						uiItem.isExpanded = true;
					} else {
						uiItem.isExpanded = false;	
					}
				}
			}
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.upOutside) {
			_dragPending = false;
		}
		
		_listWasDragged = false;
	}
	
	/// <summary>
	/// Puts the equipped weapon back with a forced restore, whichever entry was previewing, before
	/// the list is removed.
	/// </summary>
	private void closeListview(MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			if (_inspectedHero != null) {
				restoreOriginalWeapon(null, true);
			}
				
			clearListView();
		}
	}
	
	private void heroDrag (MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
			_heroDrag = true;
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			_heroDrag = false;
		}
	}
	
	/// <summary>
	/// Resets _topListItem so the next list gets a new top entry and scroll range. Destroys the
	/// close button, tabs, shop message and occluder, and shows the loadout panel again. Each field
	/// is checked and set to null, so a second call finds nothing left to remove.
	/// </summary>
	private void clearListView() {
		_topListItem = null;
		
		if (_itemList != null) {
			_itemList.clearItems();
		}
		
		if (_listOccluder != null) {
			_listOccluder.destruct();
			_listOccluder = null;
		}
		
		if (_btnClose != null) {
			_btnClose.destruct();
			_btnClose = null;
		}

		if (_abilitiesTab != null) {
			_abilitiesTab.destruct();
			_abilitiesTab = null;
		}
		
		if (_shopTab != null) {
			_shopTab.destruct();
			_shopTab = null;
		}

		if (_shopMSG != null) {
			_shopMSG.destruct();
			_shopMSG = null;
		}
		
		if (_loadoutFrame != null) {
			_loadoutFrame.gameObject.SetActive(true);
		}
	}
	
	#endregion
	
	#region Handlers
	/// <summary>
	/// Trains the skill whose name the TRAIN button carried in stringVal. The tree is rebuilt with
	/// that name so it stays selected. Then the team is saved, the returned rank minus 1 is logged,
	/// and the one-on-each-skill achievement is checked. Transitions are switched off before the
	/// rebuild.
	/// </summary>
	public void trainSkill(MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			UI_Transition_Item._triggerTransitions = false;
			int rank = _inspectedHeroData.addSkillBySkillName(uiInteraction.stringVal);
			buildSkillTree(uiInteraction.stringVal);
			
			GE_GameData.dataSave_heroTeam();
			
			CALVAVEX_Tracking.Event("UI", "Upgrade", uiInteraction.stringVal, rank-1);
			AchievementManager.AchievementOneOnEachSkill(_inspectedHeroData);
		}
	}
	
	/// <summary>
	/// Steps forward through the team until a living member is found; the loop ends only on a hero
	/// that is not dead.
	/// </summary>
	public void nextHero(MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			do {
				_inspectedHeroData = GE_GameData.getNextTeamMember(_inspectedHeroData);
			} while (_inspectedHeroData.IsDead);
			
			buildHeroView();
		}
	}
	
	/// <summary>
	/// The backward version of nextHero, also skipping dead members.
	/// </summary>
	public void prevHero(MGUIInteraction uiInteraction) {
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			do {
				_inspectedHeroData = GE_GameData.getPrevTeamMember(_inspectedHeroData);
			} while (_inspectedHeroData.IsDead);
			
			buildHeroView();
		}
	}
	
	public void viewHeroRecruits(MGUIInteraction uiInteraction) {
		print("viewHeroRecruits()");
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
		}
		
		if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
			buildHeroSelectorGrid(ENUM_GridType.heroRecruit);
		}
	}
	
	/// <summary>
	/// Records which view to restore before the base currency handling. The inspector stores
	/// 'heroView' and the skill screen 'skillView', both together with the hero's class; the grid
	/// stores an empty string.
	/// </summary>
	public override void addMoney(MGUIInteraction uiInteraction) {
		switch (currentScreen) {
		case ENUM_CurrentScreen.inspectHero:
			setCustomInputVal("heroView");
			_notificationClass = _inspectedHeroData.heroClass;
			break;
		case ENUM_CurrentScreen.skills:
			setCustomInputVal("skillView");
			_notificationClass = _inspectedHeroData.heroClass;
			break;

		default:
			setCustomInputVal(string.Empty);
			break;
		}
		
		base.addMoney(uiInteraction);
	}
	
	/// <summary>
	/// Runs addMoney first and then overwrites the custom input with 'iapFromWeapon'. The next
	/// arrangement then builds the inspector for inClass and opens the weapon shop, with back
	/// leading to the grid.
	/// </summary>
	public void iapFromWeapon (MGUIInteraction uiInteraction, string inWeaponName, GE_HeroDataFile.ENUM_HeroClass inClass) {
		addMoney(uiInteraction);
		
		setCustomInputVal("iapFromWeapon");
		_notificationWeapon = inWeaponName;
		_notificationClass = inClass;
	}
	
	/// <summary>
	/// The armour version: the next arrangement opens the armour shop for inClass.
	/// </summary>
	public void iapFromArmour (MGUIInteraction uiInteraction, string inArmourName, GE_HeroDataFile.ENUM_HeroClass inClass) {
		addMoney(uiInteraction);
		
		setCustomInputVal("iapFromArmour");
		_notificationArmour	= inArmourName;
		_notificationClass = inClass;
	}
	#endregion
	
	#region Mouse/ETC Overrides
	/// <summary>
	/// Scrolls only when the list has entries and the pointer is on the right half of the screen; a
	/// wheel delta of 1 sets _dragSpeed to -16. Returns false in every case.
	/// </summary>
	public override bool handleMouseWheel(float wDelta, Vector3 mousePosition) {
		if (_itemList.numItems > 0 ) {
			if (mousePosition.x > (Screen.width / 2)) {
				_dragSpeed = -wDelta * 16;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// During a list press, vertical movement accumulates in _dragBuffer. Past 10 units, the
	/// release no longer counts as a tap. The latest vertical delta becomes _dragSpeed, so the list
	/// follows the pointer. While the hero is held, horizontal movement turns the model about its
	/// up axis.
	/// </summary>
	public override bool handleMoved (Vector3 tVec, Vector3 tPosition) {
		if (_dragPending) {
			_dragBuffer += Mathf.Abs(tVec.y);
			if (_dragBuffer > 10f) {
				_listWasDragged = true;	
			}
			_dragSpeed = tVec.y;
		}
		
		if (_heroDrag && _inspectedHero != null) {
			_inspectedHero.transform.Rotate(Vector3.up, -tVec.x);
		}
		
		return base.handleMoved(tVec, tPosition);
	}
	
	/// <summary>
	/// Each frame it raises the scroll maximum to fit the list's combined height, moves the top
	/// entry by _dragSpeed within the limits, and then damps the speed.
	/// </summary>
	public override void Update () {
		base.Update ();
		if (_itemList.numItems > 0 ) {
			// listEndPoint = minY + combinedHeight + 20 - 525. With minY 50 and a combined height
			// of 900 it is 445, which is above 384 - 50 = 334, so the maximum becomes 445.
			float listEndPoint = (_itemListScrollMinY + ((_itemList.getCombinedHeight() + 20) - 525));
			
			if (listEndPoint > 384 - _itemListScrollMinY) {
				_itemListScrollMaxY = listEndPoint;
			}
		}
		if (_topListItem != null) {
			_topListItem.anchorY += _dragSpeed;
			// The minimum is applied before the maximum, so if the maximum ever falls below the
			// minimum, the maximum wins.
			if (_topListItem.anchorY < _itemListScrollMinY) {
				_topListItem.anchorY = _itemListScrollMinY;
			}
			
			if (_topListItem.anchorY > _itemListScrollMaxY) {
				_topListItem.anchorY = _itemListScrollMaxY;
			}
		}
		
		// Speed decays by a factor of 0.75 per frame while a press is held and 0.9 after release,
		// so a flick of 20 coasts on as 18, 16.2, 14.58 and so on.
		if (_dragPending) {
			_dragSpeed *= 0.75f;
		} else {
			_dragSpeed *= 0.9f;	
		}
	}
	#endregion
}
