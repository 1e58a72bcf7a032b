/*
 * Hero unit built on GE_BaseUnit. It equips weapon and armour from its data file and builds
 * passive and active skills from its skill ranks. It walks to ordered positions through locator
 * nodes, with short detours around blocks, and repairs towers when idle at its destination. The
 * same class runs villains, which move toward the nearest target through the AI decision step, and
 * clones, which can expire on a timer. initEquipment must run before initSkills, because skills
 * adjust the weapon and armour values it sets. Update drives abilities, regeneration, AI, movement
 * nodes and repair, and the voice methods play chatter lines under a shared cooldown.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_BaseHero : GE_BaseUnit
{
	[HideInInspector]
	public GE_HeroDataFile datafile;
	[HideInInspector]
	public UIO_HeroCard heroCard;
	[HideInInspector]
	public bool hasAbilitiesInUI;

	public GameObject handR;
	public Animator topAnim;
	public Animator bottomAnim;
	[HideInInspector]
	public int idleHash;
	[HideInInspector]
	public int moveHash;
	[HideInInspector]
	public int shootHash;

	[HideInInspector]
	public float skillDurationModifier = 1.0f;
	[HideInInspector]
	public float skillRadiusModifier = 1.0f;
	[HideInInspector]
	public float skillCooloffModifier = 1.0f;
	/// <summary>
	/// Scaled by MGTime.deltaP on each repair step in doRepair.
	/// </summary>
	[HideInInspector]
	public float repairSpeed = 0.0015f;
	[HideInInspector]
	public float airDamageBonus = 0.0f;
	/// <summary>
	/// Repair-gun upgrade levels; zero turns off chain repair, field-medic healing and mine
	/// supercharging in doRepair.
	/// </summary>
	[HideInInspector]
	public int repairGunChainLevel = 0;
	[HideInInspector]
	public int repairGunMedicLevel = 0;
	[HideInInspector]
	public int repairGunBlackhatLevel = 0;

	[HideInInspector]
	public bool doHeroAI = false;
	[HideInInspector]
	public bool isClone = false;
	[HideInInspector]
	public bool hasCloneExpiry = true;
	[HideInInspector]
	public bool cloneOnDeath = false;

	protected float _chatterVolume = 1.0f;
	protected List<GE_MovementLocatorNode> _movementNodes = new List<GE_MovementLocatorNode>();

	private List<GE_BaseActiveAbility> _activeAbilities = new List<GE_BaseActiveAbility>();
	private List<GE_BasePassiveSkill> _passiveSkills = new List<GE_BasePassiveSkill>();
	private List<GE_LandMine> _landMines = new List<GE_LandMine>();
	private Dictionary<string, List<string>> _voiceArrays;
	private MGSoundObj _currentChatter;
	private float _chatterCooldown = 0.0f;
	private GE_DefenderMine _defenderMine;
	private bool _deployed = false;
	private bool _isVillain = false;
	private bool _ongoingEffectsApplied = false;
	private bool _runAIDecisions = false;
	private float _aiDecisionTimer = 0.0f;
	/// <summary>
	/// Seconds a clone lives when hasCloneExpiry is set; augmentCloneTimer scales it.
	/// </summary>
	private float _cloneTimer = 30.0f;
	/// <summary>
	/// Radius for finding towers to repair and this hero's land mines to supercharge.
	/// </summary>
	private float _repairRadius = 250.0f;
	/// <summary>
	/// Reset by dealDamage; regeneration starts once it passes 3 s.
	/// </summary>
	private float _timeSinceDamage = 0.0f;

	public GE_BaseHero()
	{
	}

	public override void init()
	{
		base.init();

		_seekTargetInterval = 0.5f;
		_nearTargetsUpdateInterval = 1.0f;

		// These hashes are compared with the animator state's nameHash in playAnimation.
		idleHash = Animator.StringToHash("base.idle");
		moveHash = Animator.StringToHash("base.run");
		shootHash = Animator.StringToHash("base.shoot");
	}

	public override void installDefaultWeapon()
	{
		setWeaponFromPrefab(weaponPrefab, handR != null ? handR : weaponParent);
	}

	//- equipment
	public virtual void initEquipment()
	{
		// The weapon is replaced only when the equipped ID resolves. Armour is always rebuilt,
		// using the data file default when the ID is unknown.
		GE_HeroWeapon wpnData = GE_GameData.getWeaponByID(datafile.equippedWpnID);
		if (wpnData != null)
		{
			if (_wpn != null)
			{
				_wpn.destruct();
				_wpn = null;
			}
			_hasHomingWeapon = false;
			setWeaponFromPrefab(OTTTDAssets.instance.getHeroWeaponByName(wpnData.prefabName), handR);
		}

		GE_HeroArmour armourData = GE_GameData.getArmourByID(datafile.equippedArmourID);
		string armourName = (armourData != null) ? armourData.prefabName : datafile.getDefaultArmourPrefabName();
		if (_armour != null)
		{
			_armour.destruct();
			_armour = null;
		}
		setArmourFromPrefab(OTTTDAssets.instance.getHeroArmourByName(armourName));
		if (_armour != null)
		{
			// Health grows by the armour bonus and is rounded: 200 base with a 0.15 bonus gives
			// 230.
			setUnitHealth((int)Mathf.Round(datafile.getHeroHealth() * (1.0f + _armour.healthBonus)));
			// the suit's resistances are the hero's own; passive skills (initSkills) lower them further
			phys_dmg_multiplyer = _armour.physicalMultiplier;
			energy_dmg_multiplyer = _armour.energyMultiplier;
			fire_dmg_multiplyer = _armour.fireMultiplier;
		}
	}

	//- skills
	public void initSkills()
	{
		_activeAbilities.Clear();
		_passiveSkills.Clear();

		// Only skills with rank 1 or more are looked up; names that are not passive skills are
		// skipped here.
		foreach (KeyValuePair<string, GE_HeroSkill> kvp in datafile.skillRanks)
		{
			if (kvp.Value.skillRank < 1)
			{
				continue;
			}
			GE_BasePassiveSkill passive = GE_GameData.getPassiveSkillByName(kvp.Key, false);
			if (passive != null)
			{
				passive.skillRank = kvp.Value.skillRank;
				_passiveSkills.Add(passive);
			}
		}

		// Initial effects run only after every passive is collected. airDamageBonus is added to
		// the weapon after they run.
		for (int i = 0; i < _passiveSkills.Count; i++)
		{
			_passiveSkills[i].applyInitialEffect(this);
		}

		if (_wpn != null)
		{
			_wpn.airUnitBonus += airDamageBonus;
		}

		addActiveAbility(datafile.equippedAbilityID_A);
		addActiveAbility(datafile.equippedAbilityID_B);
	}

	void addActiveAbility(string inName)
	{
		// Empty slots and abilities with no rank entry are skipped; the rank is taken from the
		// data file.
		if (inName == string.Empty || !datafile.skillRanks.ContainsKey(inName))
		{
			return;
		}
		GE_BaseActiveAbility ability = GE_GameData.getActiveAbilityByName(inName, false);
		if (ability == null)
		{
			return;
		}
		ability.skillRank = datafile.skillRanks[inName].skillRank;
		ability.heroUnit = this;
		ability.init();
		_activeAbilities.Add(ability);
	}

	public List<GE_BaseActiveAbility> getActiveAbilities()
	{
		return _activeAbilities;
	}

	void applyOngoingSkillEffects()
	{
		for (int i = 0; i < _passiveSkills.Count; i++)
		{
			if (_passiveSkills[i].hasOnGoingEffect)
			{
				_passiveSkills[i].applyOngoingEffect(this);
			}
		}
	}

	//- augments
	public void augmentWpnDamage(float p)
	{
		if (_wpn == null)
		{
			return;
		}
		// All three damage types scale together.
		_wpn.physicalDamage *= p;
		_wpn.energyDamage *= p;
		_wpn.fireDamage *= p;
	}

	public void augmentWpnRange(float p)
	{
		if (_wpn == null)
		{
			return;
		}
		_wpn.setWpnRange(_wpn.range * p);
	}

	public void augmentWpnAOE(float p)
	{
		if (_wpn == null)
		{
			return;
		}
		// The multiplier becomes an additive bonus: p = 1.25 adds 0.25 to AOEBonus.
		_wpn.AOEBonus += p - 1.0f;
	}

	public void setPointBlankBonusOnWeapon(float p)
	{
		if (_wpn == null)
		{
			return;
		}
		_wpn.pointBlankBonus = p;
	}

	public void augmentRepairRadius(float p)
	{
		_repairRadius *= p;
	}

	public void augmentCloneTimer(float p)
	{
		_cloneTimer *= p;
	}

	//- deployment
	public void finaliseDeploy()
	{
		_deployed = true;
		gameObject.SetActive(true);
		if (hasWeapon())
		{
			getWPN().gameObject.SetActive(true);
		}

		// Cards are added once per hero, and never in tutorial mode.
		if (!hasAbilitiesInUI && !GE_GameMap.instance.tutorialMode)
		{
			UI_Screen_Gameplay.instance.addHeroCard(this);
			UI_Screen_Gameplay.instance.addHeroAbilityCards(this);
			hasAbilitiesInUI = true;
		}

		triggerGreetingSound();
	}

	public void initVillain()
	{
		_isVillain = true;
		doHeroAI = true;
		// Flagging _runAIDecisions makes the first decision happen on the next Update instead of
		// waiting for the timer.
		_runAIDecisions = true;

		if (hitBox != null)
		{
			hitBox.gameObject.layer = LayerMask.NameToLayer("enemySelection");
		}

		// A default weapon is created when the data file has none, so initEquipment finds one.
		if (GE_GameData.getWeaponByID(datafile.equippedWpnID) == null)
		{
			GE_GameData.createDefaultWeaponForHero(datafile, false);
		}
		initEquipment();

		forceNearTargetsRefresh();
	}

	public void runAIDecisionsNextFrame()
	{
		_runAIDecisions = true;
	}

	public void setDefenderMine(GE_DefenderMine inMine)
	{
		// When a mine already exists, the new one is moved to the hero's position and the old one
		// destroyed; a first mine keeps its own position.
		if (_defenderMine != null)
		{
			inMine.setPosition(transform.position);
			_defenderMine.destruct();
		}
		_defenderMine = inMine;
	}

	public void addLandMineToList(GE_LandMine inMine)
	{
		_landMines.Add(inMine);
	}

	public void removeLandMineFromList(GE_LandMine inMine)
	{
		_landMines.Remove(inMine);
	}

	//- model pieces
	public GameObject getGameObjectByName(string inName)
	{
		// Searches inactive children and the hero itself, and returns the first match.
		foreach (Transform t in transform.GetComponentsInChildren<Transform>(true))
		{
			if (t.name == inName)
			{
				return t.gameObject;
			}
		}
		return null;
	}

	public void swapMaterialOnMeshPieceByName(Material inMaterial, string inName)
	{
		GameObject piece = getGameObjectByName(inName);
		if (piece == null)
		{
			return;
		}
		MeshRenderer mr = piece.GetComponent<MeshRenderer>();
		if (mr != null)
		{
			mr.sharedMaterial = inMaterial;
		}
		SkinnedMeshRenderer smr = piece.GetComponent<SkinnedMeshRenderer>();
		if (smr != null)
		{
			smr.sharedMaterial = inMaterial;
		}
	}

	//- movement
	public override Vector3 targetPosition
	{
		get
		{
			return _targetPosition;
		}
		set
		{
			// Assigning a target discards the old route; resolvePathToLocation then replaces
			// _targetPosition with the first waypoint.
			clearMovementNodes();
			_targetPosition = value;
			_isAtTargetPosition = false;
			resolvePathToLocation(value);
		}
	}

	protected virtual void resolvePathToLocation(Vector3 tloc)
	{
		tloc.y = 0;
		Vector3 fromLoc = groundPosition;
		RaycastHit rayHit;
		// Up to four detours: while a straight ray to the target hits a movement block, a fan of
		// nine rays picks the next waypoint. The loop stops early when the path is clear, no node
		// comes back, or the waypoint is within the arrival threshold of the current point.
		for (int i = 0; i < 4; i++)
		{
			if (!rayCastAgainstMovementBlocksFromPointToPoint(fromLoc, tloc, out rayHit))
			{
				break;
			}
			GE_PathfindingRayFan rayFan = new GE_PathfindingRayFan();
			rayFan.parentUnit = this;
			List<GE_PathfindingNode> fannedNodes = rayFan.castRays(fromLoc, tloc, tloc, 9);
			if (fannedNodes.Count == 0 || (fannedNodes[0].endPoint - fromLoc).sqrMagnitude < _targetLocationThreshhold)
			{
				break;
			}
			fromLoc = new Vector3(fannedNodes[0].endPoint.x, 0, fannedNodes[0].endPoint.z);
			addMovementNode(fromLoc).setAsSubNode();
		}
		// The destination is always the last node. With one detour the nodes are [detour,
		// destination], and the hero first heads for the detour.
		addMovementNode(tloc).setPrimary();
		_targetPosition = _movementNodes[0].transform.position;
	}

	GE_MovementLocatorNode addMovementNode(Vector3 inLocation)
	{
		GE_MovementLocatorNode node = _parentSystem.createObjectFromPrefab(OTTTDAssets.instance.mapHUD_destinationLocator) as GE_MovementLocatorNode;
		node.transform.position = inLocation;
		_movementNodes.Add(node);
		return node;
	}

	void clearMovementNodes()
	{
		for (int i = 0; i < _movementNodes.Count; i++)
		{
			if (_movementNodes[i] != null)
			{
				_movementNodes[i].destruct();
			}
		}
		_movementNodes.Clear();
	}

	void updateMovementNodes()
	{
		// Pops the reached node and aims at the next one; when the last node is removed, the
		// target stays where it was.
		if (_movementNodes.Count == 0 || !_isAtTargetPosition)
		{
			return;
		}
		if (_movementNodes[0] != null)
		{
			_movementNodes[0].destruct();
		}
		_movementNodes.RemoveAt(0);
		if (_movementNodes.Count > 0)
		{
			_targetPosition = _movementNodes[0].transform.position;
			_isAtTargetPosition = false;
		}
	}

	//- ai
	void doAIDecisions()
	{
		// Decisions run once per second, or at once when flagged, and not while an aggression
		// target is set.
		_aiDecisionTimer -= MGTime.deltaTime;
		if (!_runAIDecisions && _aiDecisionTimer > 0)
		{
			return;
		}
		_runAIDecisions = false;
		_aiDecisionTimer = 1.0f;

		if (_aggressionTarget != null)
		{
			return;
		}

		updateTotalTargets();
		GE_BaseUnit closest = null;
		// Only targets within 5000 units are considered.
		float closestSQ = 5000.0f * 5000.0f;
		for (int i = 0; i < _totalTargetUnitsArray.Count; i++)
		{
			GE_BaseUnit unit = _totalTargetUnitsArray[i];
			if (unit == null || unit.isDead || !unit.isValidAggressionTarget())
			{
				continue;
			}
			float dSQ = (unit.groundPosition - groundPosition).sqrMagnitude;
			if (dSQ < closestSQ)
			{
				closestSQ = dSQ;
				closest = unit;
			}
		}
		if (closest == null)
		{
			return;
		}

		Vector3 diff = closest.groundPosition - groundPosition;
		// Stops short of the target at three quarters of attackRadius: with attackRadius 200 and a
		// target 400 away, the hero moves 250 toward it. The point is set directly, without the
		// detour search.
		float keepDistance = attackRadius * 0.75f;
		if (diff.magnitude > keepDistance)
		{
			clearMovementNodes();
			_targetPosition = closest.groundPosition - diff.normalized * keepDistance;
			_isAtTargetPosition = false;
		}
		forceNearTargetsRefresh();
	}

	protected override void updateTotalTargets()
	{
		_totalTargetUnitsArray.Clear();
		// Villains look for heroes and towers; heroes look for enemies and villains.
		if (_isVillain)
		{
			_totalTargetUnitsArray.AddRange(GE_SubSys_UnitManager.instance.getHeroes());
			_totalTargetUnitsArray.AddRange(GE_SubSys_UnitManager.instance.getTowers());
		}
		else
		{
			_totalTargetUnitsArray.AddRange(GE_SubSys_UnitManager.instance.getEnemies());
			_totalTargetUnitsArray.AddRange(GE_SubSys_UnitManager.instance.getVillains());
		}
	}

	public override bool isValidAggressionTarget()
	{
		// Undeployed heroes cannot be targeted unless they are clones or villains.
		if (!_deployed && !isClone && !_isVillain)
		{
			return false;
		}
		return base.isValidAggressionTarget();
	}

	//- repair
	void doRepair()
	{
		Vector3 repairFrom = (handR != null) ? handR.transform.position : hitLoc.transform.position;

		// Picks the nearest damaged tower that has an installation and lies within _repairRadius;
		// towers at full health are skipped.
		GE_BaseTower tower = null;
		float closestSQ = _repairRadius * _repairRadius;
		List<GE_BaseUnit> towers = GE_SubSys_UnitManager.instance.getTowers();
		for (int i = 0; i < towers.Count; i++)
		{
			GE_BaseTower t = towers[i] as GE_BaseTower;
			if (t == null || !t.hasInstallation() || t.getHealthP() >= 1.0f)
			{
				continue;
			}
			float dSQ = (t.groundPosition - groundPosition).sqrMagnitude;
			if (dSQ < closestSQ)
			{
				closestSQ = dSQ;
				tower = t;
			}
		}
		if (tower != null)
		{
			// The repair amount is repairSpeed scaled by MGTime.deltaP, and chain repair uses the
			// same amount.
			tower.repair(repairSpeed * MGTime.deltaP, false);
			if (repairGunChainLevel > 0)
			{
				tower.chainRepair(repairGunChainLevel, repairSpeed * MGTime.deltaP);
			}
			GE_SubSys_FXManager.instance.addGradientGeometryLine(GE_SubSys_FXManager.blendMode.addMode, repairFrom, tower.hitLoc.transform.position,
				2, OTTTDAssets.HUD_Blue * 0.5f, OTTTDAssets.HUD_Blue, 1, 0, true);
		}

		if (repairGunMedicLevel > 0)
		{
			// The heal fraction rises linearly with the medic level.
			float healP = GE_GameConst.getAbilityVal_fieldMedicHealPBase() + GE_GameConst.getAbilityVal_fieldMedicHealPRankInc() * repairGunMedicLevel;
			GE_SubSys_UnitManager.instance.healHeroesWithinRangeAtLocation(healP * MGTime.deltaP, transform.position, GE_GameConst.getAbilityVal_fieldMedicRadius(), this);
		}

		if (repairGunBlackhatLevel > 0)
		{
			// Only mines in this hero's own list that lie within _repairRadius are supercharged.
			for (int i = 0; i < _landMines.Count; i++)
			{
				if (_landMines[i] != null && (_landMines[i].transform.position - groundPosition).sqrMagnitude < _repairRadius * _repairRadius)
				{
					_landMines[i].supercharge(repairGunBlackhatLevel);
				}
			}
		}
	}

	//- damage
	public override void dealDamage(float dmg, GE_GameConst.dmgType dType, GE_BaseUnit inSourceUnit)
	{
		if (_isDead)
		{
			return;
		}

		// The defender mine retaliates against the damage source. Zero damage still resets the
		// regeneration timer but does not flash the card.
		if (_defenderMine != null && inSourceUnit != null)
		{
			_defenderMine.activateDefense(inSourceUnit);
		}

		if (heroCard != null && dmg > 0)
		{
			heroCard.warningFlash();
		}
		_timeSinceDamage = 0;

		base.dealDamage(dmg, dType, inSourceUnit);
	}

	public override void killUnit(GE_BaseUnit inKilledBy = null)
	{
		if (_isDead)
		{
			return;
		}

		// base.killUnit may leave the unit alive, so death is rechecked before cleanup.
		base.killUnit(inKilledBy);

		if (!_isDead)
		{
			return;
		}

		clearMovementNodes();

		if (heroCard != null)
		{
			heroCard.setDead();
		}

		// Clones and villains leave the saved team untouched; only a real hero's death is
		// recorded, saved and reported to the map.
		if (isClone || _isVillain)
		{
			return;
		}

		if (cloneOnDeath)
		{
			GE_SubSys_UnitManager.instance.createScientistCloneOf(this, false);
		}

		datafile.KillHero(true);
		GE_GameData.dataSave_heroTeam();

		GE_GameMap.instance.setSoldierDown(this);
	}

	public override void destruct()
	{
		clearMovementNodes();
		base.destruct();
	}

	//- display
	void playAnimation(Animator inAnim, int inHash)
	{
		// Plays from the start only when the state differs, so calling this every frame does not
		// restart the loop.
		if (inAnim != null && inAnim.GetCurrentAnimatorStateInfo(0).nameHash != inHash)
		{
			inAnim.Play(inHash, 0, 0);
		}
	}

	protected override void setIdleDisplay()
	{
		playAnimation(topAnim, idleHash);
		playAnimation(bottomAnim, idleHash);
	}

	protected override void setMovementDisplay()
	{
		playAnimation(topAnim, moveHash);
		playAnimation(bottomAnim, moveHash);
	}

	protected override void setAttackDisplay(bool rewind)
	{
		// Only the top animator restarts the shoot animation; the bottom one keeps its current
		// state.
		if (rewind && topAnim != null)
		{
			topAnim.Play(shootHash, 0, 0);
		}
	}

	protected override void attackTarget(GE_BaseUnit inTarget)
	{
		// The flag stops Update from applying ongoing effects a second time in the same frame.
		applyOngoingSkillEffects();
		_ongoingEffectsApplied = true;
		base.attackTarget(inTarget);
	}

	public override void Update()
	{
		// Heroes shown in the UI skip all gameplay logic.
		if (isInUI)
		{
			base.Update();
			return;
		}

		// Active abilities update even before deployment.
		for (int i = 0; i < _activeAbilities.Count; i++)
		{
			_activeAbilities[i].activeUpdate();
		}

		_chatterCooldown -= MGTime.deltaTime;

		// Undeployed heroes stop here unless they are clones or villains.
		if (!_deployed && !isClone && !_isVillain)
		{
			return;
		}

		if (isClone && hasCloneExpiry)
		{
			_cloneTimer -= MGTime.deltaTime;
			if (_cloneTimer < 0)
			{
				killUnit(null);
			}
		}

		if (doHeroAI && !_isDead)
		{
			doAIDecisions();
		}

		_timeSinceDamage += MGTime.deltaTime;
		// Regeneration starts once 3 s pass without damage.
		if (_timeSinceDamage > 3.0f && !_isDead)
		{
			heal(healSpeed * MGTime.deltaTime);
		}

		// Cleared before base.Update, so an attack during it marks the effects as applied;
		// otherwise they are applied afterwards, once per frame either way.
		_ongoingEffectsApplied = false;

		base.Update();

		if (_isDead)
		{
			return;
		}

		if (!_ongoingEffectsApplied)
		{
			applyOngoingSkillEffects();
		}

		updateMovementNodes();

		// Repairs only while standing at the destination with no aggression target.
		if (_isAtTargetPosition && _aggressionTarget == null)
		{
			doRepair();
		}
	}

	//- voice
	public void initVoiceArrays(string inHeroClass)
	{
		// Heroes whose class has no chatter entry keep _voiceArrays null and stay silent.
		if (OTTTDAssets.instance.heroChatter.ContainsKey(inHeroClass))
		{
			_voiceArrays = OTTTDAssets.instance.heroChatter[inHeroClass];
		}
	}

	MGSoundObj playChatter(string inEvent, bool inOptional)
	{
		if (_voiceArrays == null || !_voiceArrays.ContainsKey(inEvent) || _voiceArrays[inEvent].Count == 0)
		{
			return null;
		}
		// Optional lines are dropped during the 2 s cooldown that any played line starts; required
		// lines interrupt the current one.
		if (inOptional && _chatterCooldown > 0)
		{
			return null;
		}
		return playChatterClip(MGTools.getRandomElementFromList<string>(_voiceArrays[inEvent]));
	}

	MGSoundObj playChatterClip(string inClipName)
	{
		if (_currentChatter != null)
		{
			MGSoundManager.instance.stopSound(_currentChatter);
		}
		_currentChatter = MGSoundManager.instance.playSoundObj(MGSoundManager.instance.getSoundObjByName(inClipName), false, _chatterVolume);
		_chatterCooldown = 2.0f;
		return _currentChatter;
	}

	public MGSoundObj triggerGreetingSound()
	{
		return playChatter("greeting", false);
	}

	public MGSoundObj triggerAwatingOrderSound()
	{
		// The order prompt is optional during play but always plays in the UI.
		return playChatter("awaitingOrder", !isInUI);
	}

	public void triggerAffirmativeOrderSound()
	{
		playChatter("affirmative", true);
	}

	public MGSoundObj triggerTauntSound()
	{
		return playChatter("taunt", false);
	}

	public MGSoundObj triggerVictorySound()
	{
		return playChatter("victory", false);
	}

	public void triggerDefeatSound()
	{
		playChatter("defeat", false);
	}

	public void triggerAfterKillingSound()
	{
		// Plays on about a quarter of kills, and only outside the cooldown.
		if (Random.value < 0.25f)
		{
			playChatter("afterKilling", true);
		}
	}

	public void triggerSpecialCaseChatter(string inClipName)
	{
		playChatterClip(inClipName);
	}

	public virtual void triggerUsePowerSound(GE_BaseActiveAbility inAbility)
	{
		MGSoundManager.instance.playSoundObj(OTTTDAssets.sfx.sfx_useAbility);
	}
}
