/*
 * Builds and animates one row of a team-management list that shows a weapon, armour or ability
 * entry with an icon, stats, an action button and a collapsible details area. The caller supplies
 * data through setWeaponData, setArmourData or the public fields, assigns headerObj, picks a type
 * with setItemType, and then calls initItem once init has created the details container. initItem
 * builds the header children and the hidden details content, sets button handlers and measures how
 * tall the details are. Each Update eases expansionLevel toward 1 or 0 from isExpanded, derives
 * the current row height, optionally re-lays the background pieces and tints the cost display. The
 * button handlers act only on the up phase and pass the work to UI_Screen_ManageTeam.instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIO_ListItem : MGBaseObject
{
	/// <summary>
	/// initItem has cases for weaponShop, armourShop, ability and locked. weaponInventory and
	/// armourInventory reach its default branch, which logs an error, though the weapon and armour
	/// stat blocks after the switch still run when those fields are set. Update treats
	/// weaponInventory like weaponShop when deciding whether to preview.
	/// </summary>
	public enum ITEM_TYPE
	{
		ability,
		weaponShop,
		weaponInventory,
		armourShop,
		armourInventory,
		locked
	}
	
	
	/// <summary>
	/// isExpanded sets the target of the easing in Update (1 when true, 0 when false).
	/// expansionLevel is the eased value between those targets.
	/// </summary>
	public bool isExpanded = false;
	public float expansionLevel = 0;
	
	/// <summary>
	/// Parent for content that shows only while the row is nearly fully expanded. init creates it,
	/// initItem hides it at the end, and Update turns it on above a level of 0.9.
	/// </summary>
	MGBaseObject _expandedContentContainer;
	
	
	/// <summary>
	/// The base weapon supplies the icon, cost and stats. The hero weapon entry is matched against
	/// the inventory by prefabName and is passed to the screen on purchase or select.
	/// </summary>
	public GE_HeroWeapon wpnData = null;
	public GE_BaseWeapon weapon = null;
	
	public GE_HeroArmour armourData = null;
	public GE_BaseArmour armour = null;
	
	/// <summary>
	/// abilitySlot is passed unchanged to swapSkill when the SELECT button is released.
	/// </summary>
	public GE_BaseActiveAbility abilityData = null;
	public int abilitySlot = -1;
	
	/// <summary>
	/// When true, the action button reads EQUIPPED and gets no handler, the cost display is hidden,
	/// and Update skips the weapon preview.
	/// </summary>
	public bool equippedAlready = false;
	public GE_HeroDataFile heroData = null;
	
	/// <summary>
	/// Base row height when collapsed. The ability case lowers it to 110 in initItem.
	/// </summary>
	float _unexpandedHeight = 125;
	
	/// <summary>
	/// Extra height added at full expansion. initItem replaces it with a height measured from the
	/// content it builds. For example, at expansionLevel 0.5 the row is 125 + 120 * 0.5 = 185 high.
	/// </summary>
	float _expandedHeightAdditional = 120;
	
	public UIO_SlicedPanel headerObj = null;
	
	public MGBaseObject sideAObj = null;
	public MGBaseObject sideBObj = null;
	public MGBaseObject BottomObj = null;
	
	
	/// <summary>
	/// Header icon. Later layout steps position the action button, damage icon and resistance icons
	/// relative to it, so it has to be created before them.
	/// </summary>
	MGBaseObject _itemIcon = null;
	
	public float anchorY;
	
	
	//___________________________________________________________________________________________________
	public override float w{
		get{
			if ( headerObj != null ){
				return headerObj.w;
			}
			return 1;
		}
	}
	
	//___________________________________________________________________________________________________
	public override float h{
		get{  
			
			float returnVal = 0;
			
			if ( headerObj != null ){
				returnVal = headerObj.h;
			}
			
			if ( sideAObj != null ){
				returnVal += sideAObj.h;
			}
			
			if ( returnVal < 1){
				returnVal = 1;
			}
			
			return returnVal;
		}
	}
	
	//___________________________________________________________________________________________________
	public float listItemH{ get{
		
		return _unexpandedHeight;
	}}
	
	/// <summary>
	/// Current animated height. Update sets it each frame, and arrangeBGItems uses it to size the
	/// background.
	/// </summary>
	float _itemHeight = 125;
	
	//___________________________________________________________________________________________________
	public override void init(){
		
		base.init();
		
		//______________________________________________________________________
		
		_expandedContentContainer = _parentSystem.createCustomObject<MGBaseObject>("expandedStateContent");
		
		
		_expandedContentContainer.transform.parent = transform;
		
		_expandedContentContainer.transform.localPosition = Vector3.zero;
	}
	
	BoxCollider _boxCollider = null;
	//___________________________________________________________________________________________________
	public override BoxCollider addCustomBoxCollider(){

		if ( headerObj != null )
		{
			_boxCollider = gameObject.AddComponent<BoxCollider>();
			
			// This local variable hides the field of the same name, so the stored collapsed height
			// stays unchanged here.
			float _unexpandedHeight = headerObj.h;
			
			if ( sideAObj != null ){
				_unexpandedHeight += sideAObj.h;
			}
			
			_boxCollider.size = new Vector3(headerObj.w,_unexpandedHeight+10, 1);
			
			float offsetPos = 0;
			
			if ( sideAObj != null ){
				offsetPos = headerObj.h/2f + sideAObj.ly;
			}
			
			_boxCollider.center = new Vector3(0,offsetPos,0);
			
			return _boxCollider;
		}
		return base.addCustomBoxCollider();
	}
	
	//___________________________________________________________________________________________________
	public void arrangeBGItems(){
		
		headerObj.ly = _itemHeight/2 - headerObj.h2;
		
		// Keeps the details container at the header's position, so content placed under the header
		// stays in step with it.
		_expandedContentContainer.transform.position = headerObj.transform.position;
		
		// Vertical scale is the height left below the header divided by side A's base height. For
		// example, (185 - 50) / 10 gives a scale of 13.5, so the side spans 135 units.
		sideAObj.transform.localScale = new Vector3(1, (_itemHeight-headerObj.h)/sideAObj.baseH, 1);
		sideAObj.ly = -headerObj.h2;
		sideBObj.transform.localScale = sideAObj.transform.localScale;
		
		sideBObj.ly = sideAObj.ly;
		
		
		// Puts the bottom piece flush with the lower edge of the stretched side A.
		BottomObj.ly = sideAObj.ly-sideAObj.h2+BottomObj.h2;
		
		
		// Resizes the collider with the stretched row so the touch area follows the expansion.
		if ( _boxCollider != null ){
			_boxCollider.size = new Vector3(headerObj.w,sideAObj.h + headerObj.h + 10, 1);
			_boxCollider.center = new Vector3(0,sideAObj.ly + headerObj.h2,0);
		}
	}
	
	
	//___________________________________________________________________________________________________
	public void setWeaponData(GE_HeroDataFile inHero, GE_BaseWeapon inWeapon, GE_HeroWeapon inWeaponData){
		
		heroData = inHero;
		weapon = inWeapon;
		wpnData = inWeaponData;
	}
	
	//___________________________________________________________________________________________________
	public void setArmourData(GE_HeroDataFile inHero, GE_BaseArmour inArmour, GE_HeroArmour inArmourData){
		
		heroData = inHero;
		armour = inArmour;
		armourData = inArmourData;
	}
	
	
	//___________________________________________________________________________________________________
	void initArmourBits(){
		
		string spriteName = armour.armourIconName;
		if ( !MGAtlasLoader.checkSpriteExists(spriteName) ){
			spriteName = "gIconNotFound";
		}
		
		_itemIcon = _uiScreen.createSpriteNamed(spriteName);
		
		_itemIcon.transform.parent = headerObj.transform;
		
		_itemIcon.lx = -w2 + _itemIcon.w2 + 5;
		_itemIcon.ly = -headerObj.h2 - _itemIcon.h2 - 10;
	}
	
	//___________________________________________________________________________________________________
	void initWeaponBits(){
		
		string spriteName = weapon.getWeaponIcon();
		
		if ( !MGAtlasLoader.checkSpriteExists(spriteName) ){
			spriteName = "gIconNotFound";
		}
		
		_itemIcon = _uiScreen.createSpriteNamed(spriteName);
		_itemIcon.transform.parent = headerObj.transform;
		
		_itemIcon.lx = -w2 + _itemIcon.w2 + 5;
		_itemIcon.ly = -headerObj.h2 - _itemIcon.h2 - 10;
	}
	
	UIO_CurrencyClip _cclip = null;
	//___________________________________________________________________________________________________
	void initCost(int coins, int gems){
		
		if ( _cclip != null ){
			_cclip.destruct();
		}
		
		
		_cclip = _uiScreen.createCustomObject<UIO_CurrencyClip>("costDisplay");
		_cclip.transform.parent = headerObj.transform;
		
		_cclip.setCurrencyDisplay(coins, gems, true, true);
		_cclip.lx = w2 -15;
		_cclip.ly = 0;
	}
	
	
	
	/// <summary>
	/// Defaults to weaponShop when setItemType is never called.
	/// </summary>
	ITEM_TYPE _itemType = ITEM_TYPE.weaponShop;
	
	//___________________________________________________________________________________________________
	public void setItemType(ITEM_TYPE inType){
		
		_itemType = inType;
	}
	
	
	//___________________________________________________________________________________________________
	public void initItem(){
		
		// Set when an inventory entry already matches the item. The armour case uses the same
		// flag.
		bool hasWeapon = false;
		
		switch(_itemType){
			
		case ITEM_TYPE.weaponShop:
			
			if ( wpnData != null && weapon != null ){
				
				// set up the main header elements
				initWeaponBits();
				
				int cost = weapon.calculateCoinCost();
				
				int gemCost = weapon.calculateGemCost();
				
				// True when either coins or gems fall short of the price.
				bool insufficientFunds = GE_GameData.getNumHeroCoins() < cost || GE_GameData.getNumGems() < gemCost;
				
				
				string buttonLabel = "PURCHASE";
				
				
				
				// Label precedence: EQUIPPED when equipped, otherwise SELECT when an owned entry
				// shares the prefabName, otherwise PURCHASE.
				if ( equippedAlready ){
					
					buttonLabel = "EQUIPPED";
					
					MGMeshUtil.setMeshColorOnGameObject(headerObj.gameObject, Color.white, false);
					
				}else{
					
					// Matching is by prefabName, so any owned copy built from the same prefab
					// counts as owned.
					foreach( KeyValuePair<int, GE_HeroWeapon> gHW in GE_GameData.getWeaponInventory() ){
						
						GE_HeroWeapon hw = gHW.Value;
						
						if ( hw.prefabName == wpnData.prefabName ){
							buttonLabel = "SELECT";
							hasWeapon = true;
							break;
						}
					}
					
				}
				
				MGBaseObject purchaseBtn;
				
				
				
				// Button style: dark blue on blue with the alternate sprite when equipped, red
				// when the item is not owned and cannot be afforded, white otherwise.
				if ( equippedAlready ){
					
					purchaseBtn = UI_Screen_ManageTeam.instance.createLabeledRectangularBtn(buttonLabel, OTTTDAssets.gcol_btnTextLabelDarkBlue, OTTTDAssets.gcol_btnBlue, false, 1f, 0.8f, string.Empty, "gRectangularBtnB");
					
				} else if ( !hasWeapon && insufficientFunds ){
					
					purchaseBtn = UI_Screen_ManageTeam.instance.createLabeledRectangularBtn(buttonLabel, OTTTDAssets.gcol_healthRed, OTTTDAssets.gcol_btnTextLabelDarkBlue, false, 1f, 0.8f, string.Empty, "gRectangularBtnB");
				}else{
					
					purchaseBtn = UI_Screen_ManageTeam.instance.createLabeledRectangularBtn(buttonLabel, Color.white, OTTTDAssets.gcol_btnTextLabelDarkBlue, false, 1f, 0.8f, string.Empty, string.Empty);
				}
				
				purchaseBtn.transform.parent = _expandedContentContainer.transform;
				
				// Right edge sits 10 units inside the row. The button's y matches the icon's world
				// y, and z is offset by -25 within the container.
				purchaseBtn.lx = w/2f - purchaseBtn.w/2f - 10;
				purchaseBtn.y = _itemIcon.y;
				
				purchaseBtn.z -= 25;
				
				// The cost display is always built, then hidden when the item is owned or
				// equipped.
				initCost(cost, gemCost);
				
				if ( hasWeapon || equippedAlready ){
					_cclip.gameObject.SetActive(false);
				}
				
				
				// Equipped items get no handler. Owned items select, affordable items purchase,
				// and the rest open the in-app purchase menu. By the third branch, hasWeapon and
				// equippedAlready are already false, so that test reduces to both currencies being
				// sufficient.
				if ( equippedAlready ){
					
				}else if ( hasWeapon ){
					
					_uiScreen.setObjectInteraction(purchaseBtn, MGUIInteraction.interactionPhase.all, selectWeapon, OTTTDAssets.sfx.sfx_uiPositive, 1.2f);
					
				}else if ( hasWeapon || (GE_GameData.getNumHeroCoins() >= cost && GE_GameData.getNumGems() >= gemCost) && !equippedAlready){
					
					_uiScreen.setObjectInteraction(purchaseBtn, MGUIInteraction.interactionPhase.all, purchaseWeapon, OTTTDAssets.sfx.sfx_uiCoins, 1.2f);
					
				}else if ( !hasWeapon && !equippedAlready){
					
					_uiScreen.setObjectInteraction(purchaseBtn, MGUIInteraction.interactionPhase.all, OpenIapMenuFromWeapon, OTTTDAssets.sfx.sfx_uiCoins, 1.2f);
				}
				
				// Stored so that Update can tint the matching currency red on every frame.
				insufficientCoins = GE_GameData.getNumHeroCoins() < cost;
				insufficientGems = GE_GameData.getNumGems() < gemCost;
				
				// The notified flag is set when the item is owned, equipped or affordable, and
				// left alone when it cannot be bought.
				if ( hasWeapon || equippedAlready || !insufficientFunds ){
					GE_GameData.setWeaponNotified(weapon.weaponName, true);
				}
			}else{
				Debug.LogError("failed to make list item, data is null");
			}
			
			break;
			
			
		// Mirrors the weapon case, using the armour inventory and the armour handlers. hasWeapon
		// is reused here to mean owned armour.
		case ITEM_TYPE.armourShop:
			
			if ( armourData != null && armour != null ){
				
				// set up the main header elements
				initArmourBits();
				
				int cost = armour.calculateCoinCost();
				
				int gemCost = armour.calculateGemCost();
				
				bool insufficientFunds = GE_GameData.getNumHeroCoins() < cost || GE_GameData.getNumGems() < gemCost;
				
				
				string buttonLabel = "PURCHASE";
				
				if ( equippedAlready ){
					
					buttonLabel = "EQUIPPED";
					
					MGMeshUtil.setMeshColorOnGameObject(headerObj.gameObject, Color.white, false);
					
				}else{
					
					foreach( KeyValuePair<int, GE_HeroArmour> gHW in GE_GameData.getArmourInventory() ){
						
						GE_HeroArmour hw = gHW.Value;
						
						if ( hw.prefabName == armourData.prefabName ){
							buttonLabel = "SELECT";
							hasWeapon = true;
							break;
						}
					}
					
				}
				
				
				MGBaseObject purchaseBtn;
				
				if ( equippedAlready ){
					
					purchaseBtn = UI_Screen_ManageTeam.instance.createLabeledRectangularBtn(buttonLabel, OTTTDAssets.gcol_btnTextLabelDarkBlue, OTTTDAssets.gcol_btnBlue, false, 1f, 0.8f, string.Empty, "gRectangularBtnB");
					
				}else if ( !hasWeapon && insufficientFunds ){
					
					purchaseBtn = UI_Screen_ManageTeam.instance.createLabeledRectangularBtn(buttonLabel, OTTTDAssets.gcol_healthRed, OTTTDAssets.gcol_btnTextLabelDarkBlue, false, 1f, 0.8f, string.Empty, "gRectangularBtnB");
				}else{
					
					purchaseBtn = UI_Screen_ManageTeam.instance.createLabeledRectangularBtn(buttonLabel, Color.white, OTTTDAssets.gcol_btnTextLabelDarkBlue, false, 1f, 0.8f, string.Empty, string.Empty);
				}
				
				purchaseBtn.transform.parent = _expandedContentContainer.transform;
				
				purchaseBtn.lx = w/2f - purchaseBtn.w/2f - 10;
				purchaseBtn.y = _itemIcon.y;
				
				purchaseBtn.z -= 25;
				
				initCost(cost, gemCost);
				
				if ( hasWeapon || equippedAlready ){
					_cclip.gameObject.SetActive(false);
				}
				
				
				if ( equippedAlready ){
					
				}else if ( hasWeapon ){
					
					_uiScreen.setObjectInteraction(purchaseBtn, MGUIInteraction.interactionPhase.all, selectArmour, OTTTDAssets.sfx.sfx_uiPositive, 1.2f);
					
				}else if ( hasWeapon || (GE_GameData.getNumHeroCoins() >= cost && GE_GameData.getNumGems() >= gemCost) && !equippedAlready){
					
					_uiScreen.setObjectInteraction(purchaseBtn, MGUIInteraction.interactionPhase.all, purchaseArmour, OTTTDAssets.sfx.sfx_uiCoins, 1.2f);
					
				}else if ( !hasWeapon && !equippedAlready){
					
					_uiScreen.setObjectInteraction(purchaseBtn, MGUIInteraction.interactionPhase.all, OpenIapMenuFromArmour, OTTTDAssets.sfx.sfx_uiCoins, 1.2f);
				}
				
				insufficientCoins = GE_GameData.getNumHeroCoins() < cost;
				insufficientGems = GE_GameData.getNumGems() < gemCost;
				
				if ( hasWeapon || equippedAlready || !insufficientFunds ){
					GE_GameData.setArmourNotified(armour.armourName, true);
				}
			}else{
				Debug.LogError("failed to make list item, data is null");
			}
			
			break;
			
			
		// Ability rows use smaller heights. A skill counts as unlocked when heroData.skillRanks
		// has its name; heroData must have been assigned, since no setter here fills it for
		// abilities.
		case ITEM_TYPE.ability:
			
			if ( abilityData != null ){

				// add icon and name
				
				string spriteName = abilityData.getSkillIcon();
				
				if ( !MGAtlasLoader.checkSpriteExists(spriteName) ){
					spriteName = "gSkillIconNotFound";
				}
				
				_unexpandedHeight = 110f;
				_expandedHeightAdditional = 75;
				
				MGSpriteString ws = _uiScreen.createCustomObject<MGSpriteString>("abilityName");
				ws.transform.parent = headerObj.transform;
				
				ws.lx = -headerObj.w2 + 12;
				ws.ly = -headerObj.h2 - ws.h2 - 20;
				ws.lz = -1;
				
				if ( heroData.skillRanks.ContainsKey(abilityData.skillName) ){
					
					_itemIcon = _uiScreen.createSpriteNamed(spriteName);
					_itemIcon.transform.parent = headerObj.transform;
					
					_itemIcon.x = headerObj.borderLeft+40;
					_itemIcon.ly = -52;
					
					if ( !equippedAlready ){
						
						MGBaseObject selectBtn = UI_Screen_ManageTeam.instance.createLabeledRectangularBtn("SELECT", OTTTDAssets.gcol_btnBlue, OTTTDAssets.gcol_btnTextLabelDarkBlue, false, 0.9f, 0.8f, string.Empty, string.Empty);
						selectBtn.transform.parent = headerObj.transform;
						selectBtn.lx = w2 - selectBtn.w2 - 10;
						selectBtn.ly = _itemIcon.ly;
						selectBtn.lz = -25;
						
						// The skill name travels as the interaction's string value, and
						// selectSkill reads it back from stringVal.
						_uiScreen.setObjectInteraction(selectBtn, MGUIInteraction.interactionPhase.all, selectSkill, OTTTDAssets.sfx.sfx_uiPositive, 1.5f, abilityData.skillName);
						
					}else{
						
						MGBaseObject selectedBtn = UI_Screen_ManageTeam.instance.createLabeledRectangularBtn("EQUIPPED", OTTTDAssets.gcol_btnTextLabelDarkBlue, OTTTDAssets.gcol_btnBlue, false, 0.9f, 0.8f, string.Empty, "gRectangularBtnB");
						selectedBtn.transform.parent = headerObj.transform;
						selectedBtn.lx = w2 - selectedBtn.w2 - 10;
						selectedBtn.ly = _itemIcon.ly;
						selectedBtn.lz = -25;
					}
					
					
					MGSpriteString wpnDesc = _uiScreen.createCustomObject<MGSpriteString>("wpnDescription");
					wpnDesc.transform.parent = _expandedContentContainer.transform;
					wpnDesc.x = borderLeft+10;
					wpnDesc.y = _itemIcon.y - _itemIcon.h - 10;
					wpnDesc.lineWidth = w - 20;
					wpnDesc.setString(MGTools.ToSentenceCase(abilityData.getSkillDescription()), "font_OTTTD_subHeading", Color.white , true);
					
					// Details height is the description text height plus 32 units of padding.
					_expandedHeightAdditional = wpnDesc.fieldHeight + 32;
					
				}else{
					
					_itemIcon = _uiScreen.createSpriteNamed("gIconLevelLock");
					_itemIcon.transform.parent = headerObj.transform;
					
					_itemIcon.x = headerObj.borderLeft+40;
					_itemIcon.ly = -52;
					
					MGBaseObject selectBtn = UI_Screen_ManageTeam.instance.createLabeledRectangularBtn("LOCKED", OTTTDAssets.gcol_btnTextLabelDarkBlue, OTTTDAssets.gcol_btnBlue, false, 0.9f, 0.8f, string.Empty, "gRectangularBtnB");
					selectBtn.transform.parent = headerObj.transform;
					selectBtn.lx = w2 - selectBtn.w2 - 10;
					selectBtn.ly = _itemIcon.ly;
					selectBtn.lz = -25;
					
					// Locked skills have no details, so expansion adds no height.
					_expandedHeightAdditional = 0;
				}
				
				
				// Moves the name label right by the icon width plus 10 units, so it clears the
				// icon.
				ws.lx+= _itemIcon.w+10;
			}else{
				Debug.LogError("failed to make list item, data is null");
			}
			break;
			
		// Only places a lock sprite. _itemIcon stays unset, so the weapon and armour blocks below
		// must not run for this type.
		case ITEM_TYPE.locked:
			
			
			MGBaseObject s = _uiScreen.createSpriteNamed("gIconLevelLock");
			s.transform.parent = transform;

			s.LPZ();
			
			break;
			
		default:
			Debug.LogError("invalid item type");
			break;
		}
		
		// Runs whenever a weapon is set, whatever the item type. The damage icon follows the last
		// positive damage kind checked, in the order physical, energy, fire, so fire wins over the
		// others.
		if ( weapon != null ){
			
			string iconString = string.Empty;
			Color iconColor = Color.white;
			
			if ( weapon.physicalDamage > 0 ){
				iconString = "gIconImpact";
				iconColor = OTTTDAssets.gcol_dmgImpact;
			}
			
			if ( weapon.energyDamage > 0 ){
				iconString = "gIconEnergy";
				iconColor = OTTTDAssets.gcol_dmgEnergy;	
			}
			
			if ( weapon.fireDamage > 0 ){
				iconString = "gIconFire";
				iconColor = OTTTDAssets.gcol_dmgFire;	
			}
			
			MGBaseObject dmgIcon = _uiScreen.createSpriteNamed(iconString);
			dmgIcon.transform.parent = headerObj.transform;
			// Lays out left to right: item icon, then damage icon 20 units after it, then the dps
			// text 12 units after that.
			dmgIcon.lx = _itemIcon.lx + _itemIcon.w2 + dmgIcon.w2 + 20;
			dmgIcon.ly = _itemIcon.ly;
			dmgIcon.transform.localScale = Vector3.one * 1.33f;

			
			MGSpriteString wpnDMG = _uiScreen.createCustomObject<MGSpriteString>("wpnDMG");
			wpnDMG.transform.parent = headerObj.transform;
			
			wpnDMG.lx = dmgIcon.lx + dmgIcon.w2 + 12;
			wpnDMG.setString( weapon.dps.ToString(), "font_OTTTD_heading", iconColor, true );
			wpnDMG.ly = dmgIcon.ly;
			
			
			
			// The description goes into the details container, 30 units below the dps text.
			MGSpriteString wpnDesc = _uiScreen.createCustomObject<MGSpriteString>("wpnDescription");
			wpnDesc.transform.parent = _expandedContentContainer.transform;
			
			wpnDMG.vertAlignment = MGSpriteString.stringVerticalAlignment.top;
			
			wpnDesc.lineWidth = w - (_uiScreen._innerPaddingSide * 2);
			
			wpnDesc.setString( weapon.weaponDescription, "font_OTTTD_subHeading", OTTTDAssets.gcol_uiTeal , true );
			
			wpnDesc.lx = -w2 + 10;
			wpnDesc.y = wpnDMG.y - wpnDMG.h - 30;
			
			
			// The stat rows stack downward, with range under the description, critical under range
			// and splash under critical. The divider sits on range's top border.
			MGBaseObject rangeRow = UI_Screen_ManageTeam.createStatItemRow(_expandedContentContainer, 0, wpnDesc.ly - wpnDesc.h, string.Empty, "RANGE", Mathf.Round(weapon.range).ToString(), OTTTDAssets.gcol_uiTeal, 10, headerObj.w);
			
			rangeRow.lz = 20;
			
			UIO_StretchedPanel divider = _uiScreen.createCustomObject<UIO_StretchedPanel>("Divider");
			divider.transform.parent = _expandedContentContainer.transform;
			divider.initObject("gDividerHorThick", string.Empty , rangeRow.w, OTTTDAssets.gcol_uiTeal, 0, 0);
			divider.lx = 0;
			divider.y =rangeRow.borderTop;
			divider.lz = 20;
			
			// Crit chance and bonus are summed, then scaled to a percent: 0.15 + 0.05 gives 20,
			// shown as "20%".
			float criticalChance = Mathf.Round((weapon.criticlChance + weapon.criticlChanceBonus) * 100);
			MGBaseObject critRow = UI_Screen_ManageTeam.createStatItemRow(_expandedContentContainer, 0, rangeRow.ly - rangeRow.h2, string.Empty, "CRITICAL", Mathf.Round(criticalChance).ToString() + "%", OTTTDAssets.gcol_uiTeal, 10, headerObj.w);
			critRow.lz = 20;
			
			MGBaseObject sizeRow = UI_Screen_ManageTeam.createStatItemRow(_expandedContentContainer, 0, critRow.ly - critRow.h2, string.Empty, "SPLASH", Mathf.Round(weapon.AOERadius).ToString(), OTTTDAssets.gcol_uiTeal, 10, headerObj.w);
			sizeRow.lz = 20;
			
			
			// The details height is measured from the header's bottom border to the splash row's
			// top border, adjusted by the container's local y, so it depends on the last row.
			_expandedHeightAdditional = headerObj.borderBottom - (sizeRow.borderTop) - _expandedContentContainer.ly;
			
		}
		
		
		// Resistance is (1 - multiplier) * 100, rounded and capped at 99. A multiplier of 0.75
		// gives 25%, and 0 would give 100, capped to 99. A multiplier above 1 gives a negative
		// value, which is not capped.
		if ( armour != null ){
			
			float impactRes = Mathf.Round((1-armour.physicalMultiplier) * 100);
			
			if ( impactRes > 99 ){
				impactRes = 99;
			}
			
			float energyRes = Mathf.Round((1-armour.energyMultiplier) * 100);
			
			if ( energyRes > 99 ){
				energyRes = 99;
			}
			
			float fireRes = Mathf.Round((1-armour.fireMultiplier) * 100);
			
			if ( fireRes > 99 ){
				fireRes = 99;
			}
			

			
			// The three resistance icon and label pairs are chained left to right. Each icon
			// starts 5 units past the previous label's width, and each label starts 5 units past
			// its icon's right border.
			MGBaseObject impactIcon = _uiScreen.createSpriteNamed("gIconImpactResist");
			impactIcon.transform.parent = headerObj.transform;
			
			MGSpriteString impactString = _uiScreen.createCustomObject<MGSpriteString>("ImpactRes");
			impactString.transform.parent = headerObj.transform;
			impactString.alignment = MGSpriteString.stringAlignment.left;
			
			impactString.setString(Mathf.Floor(impactRes).ToString() + "%", "font_OTTTD_body" , OTTTDAssets.gcol_dmgImpact , true );
			impactString.transform.localPosition = Vector3.zero;
			
			impactIcon.lx = _itemIcon.lx + _itemIcon.w2 + impactIcon.w2 + 5;
			impactIcon.ly = -headerObj.h2 - impactIcon.h2 - 16;
			
			impactString.lx = impactIcon.lBorderRight + 5;
			
			impactString.ly = impactIcon.ly;
			
			
			
			MGBaseObject shockIcon = _uiScreen.createSpriteNamed("gIconEnergyResist");
			shockIcon.transform.parent = headerObj.transform;
			
			MGSpriteString shockString = _uiScreen.createCustomObject<MGSpriteString>("ShockRes");
			shockString.transform.parent = headerObj.transform;
			shockString.alignment = MGSpriteString.stringAlignment.left;
			
			shockString.setString( Mathf.Floor(energyRes).ToString() + "%", "font_OTTTD_body" , OTTTDAssets.gcol_dmgEnergy , true );
			shockString.transform.localPosition = Vector3.zero;
			
			shockIcon.lx = impactString.lx  +impactString.w + shockIcon.w2 + 5;
			shockIcon.ly = impactIcon.ly;
			
			shockString.lx = shockIcon.lBorderRight + 5;
			shockString.ly = shockIcon.ly;
			
			
			MGBaseObject fireIcon = _uiScreen.createSpriteNamed("gIconFireResist");
			fireIcon.transform.parent = headerObj.transform;
			
			MGSpriteString fireString = _uiScreen.createCustomObject<MGSpriteString>("FireRes");
			fireString.transform.parent = headerObj.transform;
			fireString.alignment = MGSpriteString.stringAlignment.left;
			
			fireString.setString( Mathf.Floor(fireRes).ToString() + "%", "font_OTTTD_body" , OTTTDAssets.gcol_dmgFire , true );
			fireString.transform.localPosition = Vector3.zero;
			
			fireIcon.lx = shockString.lx+shockString.w + fireIcon.w2 + 5;
			fireIcon.ly = impactIcon.ly;
			
			fireString.lx = fireIcon.lBorderRight + 5;
			fireString.ly = fireIcon.ly;
			
			
			MGBaseObject healthIcon = _uiScreen.createSpriteNamed("gHealthIcon");
			healthIcon.transform.parent = headerObj.transform;
			
			MGSpriteString healthBonusString = _uiScreen.createCustomObject<MGSpriteString>("HealthBonus");
			healthBonusString.transform.parent = headerObj.transform;
			healthBonusString.alignment = MGSpriteString.stringAlignment.left;
			
			// The health bonus is floored after scaling, so 0.155 is shown as 15%.
			healthBonusString.setString( "Health: +" + Mathf.Floor(armour.healthBonus * 100).ToString() + "%" , "font_OTTTD_body" , OTTTDAssets.gcol_healthGreen , true );
			healthBonusString.transform.localPosition = Vector3.zero;
			
			healthIcon.lx = impactIcon.lx;
			// The health row sits one impact-icon height plus 10 units below the resistance row.
			healthIcon.ly = impactIcon.ly - impactIcon.h - 10;
			
			healthBonusString.lx = healthIcon.lBorderRight + 5;
			healthBonusString.ly = healthIcon.ly;
			
			
			MGSpriteString armourDesc = _uiScreen.createCustomObject<MGSpriteString>("armourDescription");
			armourDesc.transform.parent = _expandedContentContainer.transform;
			armourDesc.lineWidth = w - (_uiScreen._innerPaddingSide * 2);
			armourDesc.setString( armour.armourDescription, "font_OTTTD_subHeading", OTTTDAssets.gcol_uiTeal , true );
			
			armourDesc.lx = -w2 + 10;
			
			// The description sits 25 units below the health line and sets the first details
			// height.
			armourDesc.y = healthBonusString.y - healthBonusString.h - 25;
			
			// Each bonus row shown below replaces this height, so the lowest visible line decides
			// how far the row expands.
			_expandedHeightAdditional = headerObj.borderBottom - (armourDesc.borderTop) - _expandedContentContainer.ly + 20;
			
			// Bonus stats are nested: stat 2 is read only when stat 1 is set, and stat 3 only when
			// stat 2 is set. A label comes from the enum name split at capitals unless the
			// override is non-empty. Values are scaled by 100 without rounding, so 0.25 prints as
			// 25.
			if ( armour.bonusStat1 != BaseBattleStats.EL_SimpleStats.none ){
				
				
				
				MGSpriteString armourDesc_bonus1 = _uiScreen.createCustomObject<MGSpriteString>("armourDescription");
				armourDesc_bonus1.transform.parent = _expandedContentContainer.transform;
				
				string statLabel = MGTools.ToSpaceSeparatedStringFromCamelCase( armour.bonusStat1.ToString() );
				
				if ( armour.bonusStat1_descriptionOverride != string.Empty ){
					statLabel = armour.bonusStat1_descriptionOverride;
				}
				
				armourDesc_bonus1.lineWidth = w - (_uiScreen._innerPaddingSide * 2);
				armourDesc_bonus1.setString(statLabel + ": +" + ((armour.bonusStat1_val * 100).ToString() ) + "%", "font_OTTTD_body" , Color.white , true );
				
				armourDesc_bonus1.lx = -w2 + 10;
				armourDesc_bonus1.ly = armourDesc.ly - armourDesc.fieldHeight - armourDesc_bonus1.h2 - 10;
				
				_expandedHeightAdditional = headerObj.borderBottom - (armourDesc_bonus1.borderTop) - _expandedContentContainer.ly;
				
				if ( armour.bonusStat2 != BaseBattleStats.EL_SimpleStats.none ){
					
					MGSpriteString armourDesc_bonus2 = _uiScreen.createCustomObject<MGSpriteString>("armourDescription");
					armourDesc_bonus2.transform.parent = _expandedContentContainer.transform;
					
					string statLabel2 = MGTools.ToSpaceSeparatedStringFromCamelCase( armour.bonusStat2.ToString() );
					
					if ( armour.bonusStat2_descriptionOverride != string.Empty ){
						statLabel2 = armour.bonusStat2_descriptionOverride;
					}
					
					armourDesc_bonus2.lineWidth = w - (_uiScreen._innerPaddingSide * 2);
					armourDesc_bonus2.setString(statLabel2 + ": +" + ((armour.bonusStat2_val * 100).ToString() ) + "%", "font_OTTTD_body" , Color.white , true );
					
					armourDesc_bonus2.lx = -w2 + 10;
					armourDesc_bonus2.ly = armourDesc_bonus1.ly - armourDesc_bonus1.h2 - armourDesc_bonus2.h2 - 10;
					
					_expandedHeightAdditional = headerObj.borderBottom - (armourDesc_bonus2.borderTop) - _expandedContentContainer.ly;
					
					
					if ( armour.bonusStat3 != BaseBattleStats.EL_SimpleStats.none ){
						
						MGSpriteString armourDesc_bonus3 = _uiScreen.createCustomObject<MGSpriteString>("armourDescription");
						armourDesc_bonus3.transform.parent = _expandedContentContainer.transform;
						
						string statLabel3 = MGTools.ToSpaceSeparatedStringFromCamelCase( armour.bonusStat3.ToString() );
						
						
						if ( armour.bonusStat3_descriptionOverride != string.Empty ){
							statLabel3 = armour.bonusStat3_descriptionOverride;
						}
						
						armourDesc_bonus3.lineWidth = w - (_uiScreen._innerPaddingSide * 2);
						armourDesc_bonus3.setString(statLabel3 + ": +" + ((armour.bonusStat3_val * 100).ToString() ) + "%", "font_OTTTD_body" , Color.white , true );
						
						armourDesc_bonus3.lx = -w2 + 10;
						armourDesc_bonus3.ly = armourDesc_bonus2.ly - armourDesc_bonus2.h2 - armourDesc_bonus3.h2 - 10;
						
						_expandedHeightAdditional = headerObj.borderBottom - (armourDesc_bonus3.borderTop) - _expandedContentContainer.ly;
					}
				}
			}
		}
		
		// Keeps the details hidden until Update expands the row. The layer change then reaches
		// every child created above, so it has to come last.
		_expandedContentContainer.gameObject.SetActive(false);
			
		MGTools.recursiveLayerChange(transform, "UIMask");
	}
	
	//___________________________________________________________________________________________________
	public void selectSkill(MGUIInteraction uiInteraction){
		
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up ){
			
			UI_Screen_ManageTeam.instance.swapSkill(uiInteraction.stringVal, abilitySlot);
			
			CALVAVEX_Tracking.Event("UI", "Select", uiInteraction.stringVal, -1);
			
		}
	}

	//___________________________________________________________________________________________________
	public void purchaseWeapon(MGUIInteraction uiInteraction){
		
		Debug.Log("purchase weapon");
		
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up ){

			if ( wpnData != null )
			{
				isExpanded = false;
				UI_Screen_ManageTeam.instance.purchaseWeapon(wpnData, weapon);
				CALVAVEX_Tracking.Event("UI", "Purchase", weapon.name, -1);
			}	

		}
	}
	
	//___________________________________________________________________________________________________
	public void selectWeapon(MGUIInteraction uiInteraction){
		
		// On release, collapses the row and asks the screen to equip the owned weapon.
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up){
			
			if ( wpnData != null ){
				isExpanded = false;
				UI_Screen_ManageTeam.instance.selectWeapon(wpnData, weapon);
				CALVAVEX_Tracking.Event("UI", "Select", weapon.name, -1);
			}
		}
	}
	
	//___________________________________________________________________________________________________
	public void purchaseArmour(MGUIInteraction uiInteraction){
		
		// On release, collapses the row and asks the screen to buy the armour.
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up ){
			
			if ( armourData != null ){
				isExpanded = false;
				UI_Screen_ManageTeam.instance.purchaseArmour(armourData, armour);
				CALVAVEX_Tracking.Event("UI", "Purchase", armour.name, -1);
			}
		}
	}
	
	//___________________________________________________________________________________________________
	public void selectArmour(MGUIInteraction uiInteraction){

		// On release, collapses the row and asks the screen to equip the owned armour.
		if ( uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up ){
			
			if ( armourData != null ){
				isExpanded = false;

				UI_Screen_ManageTeam.instance.selectArmour(armourData, armour);
				
				CALVAVEX_Tracking.Event("UI", "Select", armour.name, -1);
			}
		}
	}
	
	//___________________________________________________________________________________________________
	public void OpenIapMenuFromWeapon(MGUIInteraction uiInteraction)
    {
        // Casts the owning screen to the team screen and passes the weapon name and the hero's
        // class. heroData therefore has to be set for the IAP route.
        if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
        {
            (_uiScreen as UI_Screen_ManageTeam).iapFromWeapon(uiInteraction, weapon.weaponName, heroData.heroClass);
        }
    }
	
	//___________________________________________________________________________________________________
	public void OpenIapMenuFromArmour(MGUIInteraction uiInteraction)
    {
        // Armour version of the IAP route, passing the armour name and the hero's class.
        if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
        {
            (_uiScreen as UI_Screen_ManageTeam).iapFromArmour(uiInteraction, armour.armourName, heroData.heroClass);
        }
    }
	
	/// <summary>
	/// Tints each background piece that is present. The header uses its own setColor, and the other
	/// pieces have their mesh colours set directly.
	/// </summary>
	public void setColor(Color inColor){
		
		
		if ( headerObj != null ){
		headerObj.setColor(inColor);
		}
		
		if ( sideAObj != null ){
		MGMeshUtil.setMeshColorOnGameObject(sideAObj.gameObject, inColor, false);
		}
		
		if ( sideBObj != null ){
		MGMeshUtil.setMeshColorOnGameObject(sideBObj.gameObject, inColor, false);
		}
		
		if ( BottomObj != null ){
		MGMeshUtil.setMeshColorOnGameObject(BottomObj.gameObject, inColor, false);
		}
	}
	
	/// <summary>
	/// Records whether the expanded-state side effect has run, so a preview starts once per
	/// expansion and is restored once per collapse.
	/// </summary>
	bool _colorStateSelected = false;
    bool insufficientCoins = false;
    bool insufficientGems = false;
	
	//___________________________________________________________________________________________________
	public override void Update(){
		
		if ( isExpanded && _itemType != ITEM_TYPE.locked){
			
			if ( !_colorStateSelected ){
				
				_colorStateSelected = true;

				// && binds tighter than ||, so this reads (weapon set and weaponShop) or
				// weaponInventory.
				if ( weapon != null && _itemType == ITEM_TYPE.weaponShop || _itemType == ITEM_TYPE.weaponInventory ){
					
					if ( !equippedAlready ){
						UI_Screen_ManageTeam.instance.previewWeapon(weapon, this);
					}
				}
			}
			
			expansionLevel += (1-expansionLevel)*MGTime.delta50;
			
			
			// Details appear only once the row is above 90% expanded, so they do not spill outside
			// a row that is still small.
			if ( expansionLevel > 0.9f ){
				_expandedContentContainer.gameObject.SetActive(true);
			}else{
				_expandedContentContainer.gameObject.SetActive(false);
			}
			
		}else{

			if( _colorStateSelected ){
				_colorStateSelected = false;
				
				// Runs on the first collapsed frame after any expansion, for every item type,
				// because only the flag is checked.
				UI_Screen_ManageTeam.instance.restoreOriginalWeapon(this, false);
				
			}
			_expandedContentContainer.gameObject.SetActive(false);
			
			// Details are hidden at once on collapse, while the height eases back toward zero.
			expansionLevel += (0-expansionLevel)*MGTime.delta20;
		}
		
		
		// For example, 125 + 120 * 0.25 = 155 when a quarter expanded.
		_itemHeight = _unexpandedHeight + _expandedHeightAdditional * expansionLevel;
		
		
		// Off by default. When off, the background pieces and collider are not re-laid as the
		// height changes.
		if ( requireBGItemArrange ){
			arrangeBGItems();
		}
		
		// The red tint is applied again each frame. Nothing here resets the colours once the
		// currency becomes sufficient.
		if ( _cclip != null )
		{
			if ( insufficientCoins )
			{
				_cclip.setCoinColor(Color.red);
			}
            if (insufficientGems)
            {
                _cclip.setGemColor(Color.red);
            }
        }
		
		base.Update();
	}
	
	/// <summary>
	/// Set by the owner to make Update call arrangeBGItems every frame. That call needs all the
	/// background pieces to be assigned.
	/// </summary>
	public bool requireBGItemArrange = false;
}
