/*
 * Turns a base unit into a build site that holds at most one turret at a time. A level table keyed
 * by turret name, seeded in init, drives costs, stat scaling, specialization checks and transform
 * paths, all read from GE_GameData. installTurret, reached by name, upgrade or transform path,
 * sets the identity, resets aim and hit-box state, spawns the weapon prefab and pushes
 * level-scaled stats onto it. killUnit only marks the tower disabled. heal, repair and sell bring
 * it back, with sell returning the site to its empty marker. Update plays the disabled effects,
 * the weapon tilt and the marker reveal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GE_BaseTower : GE_BaseUnit
{
    /// <summary>
    /// installPoint is the empty-site value that sell restores; installTurret overwrites it with
    /// the installed kind.
    /// </summary>
    public GE_GameConst.towerArchType towerType = GE_GameConst.towerArchType.installPoint;
    /// <summary>
    /// Chooses which unit manager lists updateTotalTargets collects; installTurret resets it to
    /// enemies on every install.
    /// </summary>
    public GE_GameConst.towerTargettingType targetType = GE_GameConst.towerTargettingType.enemies;
    /// <summary>
    /// Each known kind in installTurret sets this to 50 units up; it keeps its last value
    /// otherwise.
    /// </summary>
    public Vector3 repairOffset = Vector3.zero;
    /// <summary>
    /// Set through setDefenderMine; dealDamage triggers it against an attacker when the source unit
    /// is known.
    /// </summary>
    private GE_DefenderMine _defenderMine;

    /// <summary>
    /// markerObj is shown while the site is empty or a preview, baseObj once a turret is built;
    /// installTurret, sell and initPreviewMode swap them.
    /// </summary>
    public GameObject markerObj;
    public GameObject baseObj;
    /// <summary>
    /// Set by killUnit and cleared by heal, or by Update whenever health is above zero.
    /// </summary>
    private bool _towerDisabled = false;
    /// <summary>
    /// Accumulates frame time while disabled; once past 0.25, Update applies 1 physical damage on
    /// each further disabled frame.
    /// </summary>
    private float _disabledTimer = 0.0f;
    /// <summary>
    /// Weapon tilt fraction from 0 to 1, applied in Update as a roll of up to -35 degrees; the
    /// speed field accelerates it by 0.025 per deltaP step.
    /// </summary>
    private float _disableRXDrop = 0.0f;
    private float _disableRXDropSpeed = 0.0f;
    /// <summary>
    /// killUnit sets this to 5; repair counts it down by frame time and heals only once it is
    /// negative or the call is instant.
    /// </summary>
    protected float _disableRepairBuffer = 0.0f;

    /// <summary>
    /// The new weapon is positioned at this object's world position on install.
    /// </summary>
    public GameObject turretloc;

    public string buildName = string.Empty;
    public string buildDescription = string.Empty;
    /// <summary>
    /// Key into both _towerLevels and GE_GameData; sell empties it.
    /// </summary>
    public string towerIDName = string.Empty;

    /// <summary>
    /// A preview ghost shows the weapon but cannot target, attack or display info, and Update
    /// destroys its weapon once the tower is deselected.
    /// </summary>
    public bool previewMode = false;
    /// <summary>
    /// True for omnicannon, needler, shock and shieldEmitter; after each shot the first nearby
    /// target is rotated to the end of the list.
    /// </summary>
    protected bool _distributeRoundsThoughMultipleTargets = false;

    /// <summary>
    /// Hit-box size and position of the empty site, captured in init; installTurret restarts from
    /// these before adding per-kind height, so repeated installs do not stack.
    /// </summary>
    protected Vector3 _unbuiltHitBoxScale = Vector3.one;
    protected Vector3 _unbuiltHitBoxPosition = Vector3.one;

    /// <summary>
    /// Frames left on the current disabled lightning effect, drawn from _dbpA at hit height to
    /// _dbpB on the ground, which wanders each frame.
    /// </summary>
    private float _disabledBolts = 0.0f;
    private Vector3 _dbpA = Vector3.zero;
    private Vector3 _dbpB = Vector3.zero;

    /// <summary>
    /// Turret names used only to seed _towerLevels; each matches an enum member name, so enum
    /// ToString lookups find them.
    /// </summary>
    private List<string> _towerTypes;
    /// <summary>
    /// Level per turret name; 0 means not installed. Costs and stats index it by towerIDName.
    /// </summary>
    private Dictionary<string, int> _towerLevels;

    /// <summary>
    /// When true, updateNearTargets strips this tower from its own lists, and for health guns also
    /// strips units at full health; installTurret resets it to false.
    /// </summary>
    public bool selfTargetCheck = false;

    [HideInInspector]
    public bool isHQTower = false;

    /// <summary>
    /// Latches true once the marker's reveal scale reaches 1, ending the easing in Update.
    /// </summary>
    private bool _completeMarkeRreveal = false;

    [HideInInspector]
    public GE_DelayedDeployment pendingDeployment;

    /// <summary>
    /// Marks towers already visited by chainRepair so none is picked twice; Update resets it every
    /// frame.
    /// </summary>
    public bool isInRepairChain = false;

    public override void init()
    {
        // base.init runs first so _initialHitBoxScale and hitBox are ready before they are
        // captured below.
        base.init();

        shieldScale = 1.5f;
        LOSRaySourceOffset = new Vector3(0f, 150f, 0f);
        _towerTypes = new List<string>();
        _towerTypes.Add("gatling");
        _towerTypes.Add("blamwitzer");
        _towerTypes.Add("velocadrone");
        _towerTypes.Add("pulseCannon");
        _towerTypes.Add("omnicannon");
        _towerTypes.Add("disruptorchet");
        _towerTypes.Add("rocket");
        _towerTypes.Add("needler");
        _towerTypes.Add("AABattery");
        _towerTypes.Add("shock");
        _towerTypes.Add("healthGun");
        _towerTypes.Add("shieldEmitter");
        _towerLevels = new Dictionary<string, int>();
        // Dictionary.Add throws on a duplicate key, so towerIDName here must differ from every
        // name added in the loop below.
        _towerLevels.Add(towerIDName, 0);
        foreach (string key in _towerTypes)
        {
            _towerLevels.Add(key, 0);
        }

        hitSelectionRadius = 1300.0f;

        showSelectionRing = true;
        _seekTargetInterval = 0.25f;
        _nearTargetsUpdateInterval = 0.25f;

        selectionRingScale = 2f;

        // Copied before any turret adds height, making it the empty-site baseline.
        _unbuiltHitBoxScale = _initialHitBoxScale;

        // Without a hit box the position keeps its Vector3.one default.
        if (hitBox != null) _unbuiltHitBoxPosition = hitBox.transform.localPosition;

        _pickFirstAggressionTargetInSortedList = true;

        _healthBarOffset = new Vector3(0f, 1f, -62f);
    }

    /// <summary>
    /// Unknown names give 0 instead of throwing, so callers can query any kind.
    /// </summary>
    public int getCurrentLevelByType(string inType)
    {
        if (_towerLevels.ContainsKey(inType))
        {
            return _towerLevels[inType];
        }
        return 0;
    }

    public int getCurrentLevel()
    {
        if (_towerLevels.ContainsKey(towerIDName))
        {
            return _towerLevels[towerIDName];
        }
        return 0;
    }

    /// <summary>
    /// Preview ghosts suppress the unit info display.
    /// </summary>
    public override bool displayUnitInfo
    {
        get
        {
            if (previewMode) return false;
            return true;
        }
    }

    /// <summary>
    /// Reports the installed weapon's name when a weapon exists; writes still go to the base name.
    /// </summary>
    public override string UnitName
    {
        get
        {
            if (_wpn != null) return _wpn.weaponName;
            return base.UnitName;
        }

        set
        {
            base.UnitName = value;
        }
    }

    public override GE_BaseWeapon getWPN()
    {
        return _wpn;
    }

    /// <summary>
    /// True if any of the eight listed kinds has a level above 0; gatling, pulseCannon, rocket and
    /// shock are not counted. Enum ToString gives the member name, matching the seeded keys.
    /// </summary>
    public bool hasSpecialization()
    {
        if (_towerLevels.ContainsKey(GE_GameConst.towerArchType.blamwitzer.ToString()) && _towerLevels[GE_GameConst.towerArchType.blamwitzer.ToString()] > 0) return true;
        if (_towerLevels.ContainsKey(GE_GameConst.towerArchType.velocadrone.ToString()) && _towerLevels[GE_GameConst.towerArchType.velocadrone.ToString()] > 0) return true;
        if (_towerLevels.ContainsKey(GE_GameConst.towerArchType.omnicannon.ToString()) && _towerLevels[GE_GameConst.towerArchType.omnicannon.ToString()] > 0) return true;
        if (_towerLevels.ContainsKey(GE_GameConst.towerArchType.disruptorchet.ToString()) && _towerLevels[GE_GameConst.towerArchType.disruptorchet.ToString()] > 0) return true;
        if (_towerLevels.ContainsKey(GE_GameConst.towerArchType.needler.ToString()) && _towerLevels[GE_GameConst.towerArchType.needler.ToString()] > 0) return true;
        if (_towerLevels.ContainsKey(GE_GameConst.towerArchType.AABattery.ToString()) && _towerLevels[GE_GameConst.towerArchType.AABattery.ToString()] > 0) return true;
        if (_towerLevels.ContainsKey(GE_GameConst.towerArchType.healthGun.ToString()) && _towerLevels[GE_GameConst.towerArchType.healthGun.ToString()] > 0) return true;
        if (_towerLevels.ContainsKey(GE_GameConst.towerArchType.shieldEmitter.ToString()) && _towerLevels[GE_GameConst.towerArchType.shieldEmitter.ToString()] > 0) return true;
        return false;
    }

    public void switchTargettingType(GE_GameConst.towerTargettingType inType)
    {
        targetType = inType;
    }

    /// <summary>
    /// dealDamage uses this to ignore hits on an empty site.
    /// </summary>
    public bool hasInstallation()
    {
        return _towerLevels[towerIDName] > 0;
    }

    /// <summary>
    /// Compares the integer level with the float maxLevel from the tower data.
    /// </summary>
    public bool atMaxLevel()
    {
        if (_towerLevels[towerIDName] >= GE_GameData.getFloatValForTower(towerIDName, "maxLevel"))
        {
            return true;
        }
        return false;
    }

    public override void createShadow()
    {
        // The shadow stays hidden on an empty site; installTurret turns it on when a turret is
        // built.
        base.createShadow();
        _shadow.gameObject.SetActive(false);
    }

    public override void findAndLinkHitStateMaterials(Material baseMaterialOverride = null)
    {
        //override to stop the search for a hit geo because we are a base tower
    }

    /// <summary>
    /// Slot -1 prices the next level: cost + costInc * (level + 1); cost 100, costInc 50 at level 1
    /// gives 100 + 50 * 2 = 200. Slots 0 to 2 read transformLinkA, B or C and return that kind's
    /// conversionCost only while its level is below 1. A result of 0 means the path was taken or
    /// does not exist. Any other slot logs an error and returns 0.
    /// </summary>
    public float getUpgradeCost(int typeSlot)
    {

        float cost = 0.0f;
        string conversionTypeLookup = string.Empty;
        switch (typeSlot)
        {
            case -1:
                //regular level upgrade
                cost = GE_GameData.getFloatValForTower(towerIDName, "cost") + (GE_GameData.getFloatValForTower(towerIDName, "costInc") * (_towerLevels[towerIDName] + 1));
                break;
            case 0:
                conversionTypeLookup = GE_GameData.getStringValForTower(towerIDName, "transformLinkA");
                break;
            case 1:
                conversionTypeLookup = GE_GameData.getStringValForTower(towerIDName, "transformLinkB");
                break;
            case 2:
                conversionTypeLookup = GE_GameData.getStringValForTower(towerIDName, "transformLinkC");
                break;
            default:
                Debug.LogError("getUpgradeCost > bad typeSlot value: " + typeSlot);
                break;
        }//end of switch

        //conversion link checks
        if (conversionTypeLookup != string.Empty)
        {
            // A link name not seeded in _towerLevels logs an error and leaves the cost at 0.
            if (_towerLevels.ContainsKey(conversionTypeLookup))
            {
                if (_towerLevels[conversionTypeLookup] < 1)
                {
                    cost = GE_GameData.getFloatValForTower(conversionTypeLookup, "conversionCost");
                }
                else
                {
                    //return a 0.0f cost so we can tell if the path has already been taken
                }
            }
            else
            {
                Debug.LogError("missing towername key from _towerLevels dictionary: " + conversionTypeLookup);
            }
        }
        else
        {
            //return a 0.0f cost so we can tell if the path does not exist
        }

        // Rounded down so displayed prices are whole numbers.
        return Mathf.Floor(cost);
    }

    /// <summary>
    /// Price of a level-1 build: cost plus one costInc, so 100 and 50 give 150.
    /// </summary>
    public float getBuildCostForTowerName(string inName)
    {
        float cost = 0.0f;
        cost = GE_GameData.getFloatValForTower(inName, "cost") + GE_GameData.getFloatValForTower(inName, "costInc");
        return Mathf.Floor(cost);
    }

    /// <summary>
    /// Same formula for the current identity; installTurret returns this value.
    /// </summary>
    public float getBuildCost()
    {
        float cost = 0.0f;
        cost = GE_GameData.getFloatValForTower(towerIDName, "cost") + GE_GameData.getFloatValForTower(towerIDName, "costInc");
        return Mathf.Floor(cost);
    }

    /// <summary>
    /// Half the value at the current level, scaled by the health fraction: cost 100, costInc 50,
    /// level 2 gives 200, then 100, then 80 at 80% health.
    /// </summary>
    public float getSellValue()
    {
        float cost = 0.0f;
        cost = GE_GameData.getFloatValForTower(towerIDName, "cost") + (GE_GameData.getFloatValForTower(towerIDName, "costInc") * _towerLevels[towerIDName]);
        cost *= 0.5f;
        cost *= getHealthP();
        return Mathf.Floor(cost);
    }

    /// <summary>
    /// Full health costs nothing and skips the flat 10 fee.
    /// </summary>
    public float getRepairCost()
    {
        if (getHealthP() == 1.0f) return 0.0f;
        float cost = 0.0f;
        List<string> keys = new List<string>();
        keys.AddRange(_towerLevels.Keys);
        int divisor = 0;
        // Averages over every entry with a level above 0, each counted as cost + costInc * level *
        // 0.8; cost 100, costInc 50, level 2 gives 180.
        for (int i = 0; i < keys.Count; i++)
        {
            int keyVal = _towerLevels[keys[i]];
            if (keyVal > 0)
            {
                divisor++;
                cost += GE_GameData.getFloatValForTower(keys[i], "cost") + (GE_GameData.getFloatValForTower(keys[i], "costInc") * keyVal * 0.8f);
            }
        }
        // The cost check avoids dividing by a zero divisor when no entry has a level.
        if (cost > 0.0f) cost /= divisor;
        // Continuing the example: 180 * 0.6 = 108, then at 50% health 108 * 0.5 = 54, which
        // returns 10 + 54 = 64.
        cost *= 0.6f;
        cost *= 1.0f - getHealthP();
        // Above 500 only a quarter of the excess is removed, so a raw 900 becomes 900 + (500 -
        // 900) * 0.25 = 800; the result is then capped at 990.
        if (cost > 500f)
        {
            cost += (500f - cost) * 0.25f;
        }
        if (cost > 990f)
        {
            cost = 990f;
        }
        return 10f + Mathf.Floor(cost);
    }

    public bool isDisabled()
    {
        return _towerDisabled;
    }

    /// <summary>
    /// Empty sites, HQ towers, invisible towers, velocadrone-armed towers, disabled towers,
    /// previews and inactive objects cannot be chosen as targets.
    /// </summary>
    public override bool isValidAggressionTarget()
    {
        if (_towerLevels[towerIDName] <= 0) return false;
        if (isHQTower) return false;
        if (_isInvisible) return false;
        if (_wpn != null)
        {
            GE_TurretVelocadrone velocaWPN = _wpn as GE_TurretVelocadrone;
            if (velocaWPN != null) return false;
        }
        bool retVal = !_towerDisabled && !previewMode && gameObject.activeSelf;
        return retVal;
    }

    public override void installDefaultWeapon()
    {
        //override this from GE_BaseUnit to prevent the default installation of a weapon
    }

    /// <summary>
    /// Health guns and shield emitters pick the nearest valid unit within attackRadius, measured on
    /// ground positions; health guns skip units at full health. If none qualifies, the previous
    /// _aggressionTarget is left unchanged. All other kinds, and towers with no weapon, use the
    /// base search.
    /// </summary>
    protected override void findAggressionTarget()
    {
        if (_wpn != null)
        {
            if (towerType == GE_GameConst.towerArchType.healthGun || towerType == GE_GameConst.towerArchType.shieldEmitter)
            {
                // Squared distances are compared against attackRadius squared, so no square roots
                // are taken.
                float cSQ = float.MaxValue;
                for (int i = 0; i < _nearbyTargetUnitsArray.Count; i++)
                {
                    if (_nearbyTargetUnitsArray[i] == null) continue;
                    if (_nearbyTargetUnitsArray[i].getHealthP() == 1f && towerType == GE_GameConst.towerArchType.healthGun) continue;
                    float d = (_nearbyTargetUnitsArray[i].groundPosition - groundPosition).sqrMagnitude;
                    if (d < attackRadius * attackRadius)
                    {
                        if (d < cSQ)
                        {
                            if (validateAggressionTarget(_nearbyTargetUnitsArray[i]))
                            {
                                cSQ = d;
                                _aggressionTarget = _nearbyTargetUnitsArray[i];
                            }
                        }
                    }
                }
                return;
            }
        }
        base.findAggressionTarget();
    }

    public override void killUnit(GE_BaseUnit inKilledBy = null)
    {
        // The early return stops repeated kills from replaying the sound or resetting the repair
        // buffer.
        if (_towerDisabled) return;

        MGSoundManager.instance.playSoundByName("tower_broken", true, 0.5f, false);

        _towerDisabled = true;
        _aggressionTarget = null;
        _nearbyTargetUnitsArray.Clear();
        if (_wpn != null) _wpn.hideFlash();
        // repair will not heal for about 5 seconds of calls after a kill unless the call is
        // instant.
        _disableRepairBuffer = 5.0f;
        if (_healthBar != null)
        {
            _healthBar.Fill(UIO_FilledSprite.FillType.Radial180, 0.0f, false);
            _healthBarUnder.Fill(UIO_FilledSprite.FillType.Radial180, 1.0f, false);
        }
    }

    /// <summary>
    /// Maps each name in _towerTypes to its enum value; an unknown name logs an error, changes
    /// nothing and returns 0.
    /// </summary>
    public float installTurretByName(string inName, bool inPreviewMode = false, int overrideLevelNum = -1)
    {
        switch (inName)
        {
            case "gatling":
                return installTurret(GE_GameConst.towerArchType.gatling, inPreviewMode, overrideLevelNum);
            case "blamwitzer":
                return installTurret(GE_GameConst.towerArchType.blamwitzer, inPreviewMode, overrideLevelNum);
            case "velocadrone":
                return installTurret(GE_GameConst.towerArchType.velocadrone, inPreviewMode, overrideLevelNum);
            case "pulseCannon":
                return installTurret(GE_GameConst.towerArchType.pulseCannon, inPreviewMode, overrideLevelNum);
            case "omnicannon":
                return installTurret(GE_GameConst.towerArchType.omnicannon, inPreviewMode, overrideLevelNum);
            case "disruptorchet":
                return installTurret(GE_GameConst.towerArchType.disruptorchet, inPreviewMode, overrideLevelNum);
            case "rocket":
                return installTurret(GE_GameConst.towerArchType.rocket, inPreviewMode, overrideLevelNum);
            case "needler":
                return installTurret(GE_GameConst.towerArchType.needler, inPreviewMode, overrideLevelNum);
            case "AABattery":
                return installTurret(GE_GameConst.towerArchType.AABattery, inPreviewMode, overrideLevelNum);
            case "shock":
                return installTurret(GE_GameConst.towerArchType.shock, inPreviewMode, overrideLevelNum);
            case "healthGun":
                return installTurret(GE_GameConst.towerArchType.healthGun, inPreviewMode, overrideLevelNum);
            case "shieldEmitter":
                return installTurret(GE_GameConst.towerArchType.shieldEmitter, inPreviewMode, overrideLevelNum);
        }//end of switch

        Debug.LogError("installTurretByName > bad tower name: " + inName);
        return 0.0f;
    }

    /// <summary>
    /// An enum identity is applied first and a non-empty name overrides it. A level of 0 is raised
    /// to 1, so a fresh install counts as built. The resulting towerIDName must be a key in
    /// _towerLevels.
    /// </summary>
    public void setTowerIdentity(GE_GameConst.towerArchType? inType = null, string inTowerName = "")
    {
        if (inType != null)
        {
            UnitName = inType.ToString();
            towerIDName = inType.ToString();
        }
        if (inTowerName != string.Empty)
        {
            UnitName = inTowerName;
            towerIDName = inTowerName;
        }
        if (_towerLevels[towerIDName] == 0) _towerLevels[towerIDName] = 1;
    }

    public float installTurret(GE_GameConst.towerArchType inType, bool inPreviewMode = false, int overrideLevelNum = -1)
    {
        // Identity order matters: the enum name comes first, then the deployment's installation
        // name, then its transform id, with the last one applied winning. Preview installs keep
        // the previous identity.
        if (!inPreviewMode)
        {
            setTowerIdentity(inType);
            if (pendingDeployment != null)
            {
                if (pendingDeployment.towerInstallationName != string.Empty) setTowerIdentity(null, pendingDeployment.towerInstallationName);
                if (pendingDeployment.isTransform && pendingDeployment.transformID != string.Empty)
                {
                    setTowerIdentity(null, pendingDeployment.transformID);
                }
            }
        }

        previewMode = inPreviewMode;

        if (_wpn != null) _wpn.destruct();
        wpnRotationXObject = null;
        wpnRotationYObject = null;
        _currentTurnRotation = Quaternion.identity;
        _currentWeaponRotation = Quaternion.identity;
        selfTargetCheck = false;
        switchTargettingType(GE_GameConst.towerTargettingType.enemies);
        canHitGroundUnits = true;
        canHitAirUnits = true;
        towerType = inType;
        hitSelectionOffset = new Vector3(0f, 0f, -40f);
        // The hit box is reset to its empty-site values before the per-kind offsets below are
        // added.
        _initialHitBoxScale = _unbuiltHitBoxScale;
        hitBox.transform.localPosition = _unbuiltHitBoxPosition;

        Transform newTransform = null;
        // The health fraction is captured before healthBase changes, so at 50% health a new
        // healthBase of 400 yields 200.
        float cH = getHealthP();

        // An override between 1 and 3 can raise the level but never lower it. At level 2 an
        // override of 3 sets 3, while an override of 1 leaves the level alone, yet the prefab
        // lookup below still uses 1.
        if (overrideLevelNum > 0 && overrideLevelNum < 4 && overrideLevelNum >= _towerLevels[towerIDName])
        {
            _towerLevels[towerIDName] = overrideLevelNum;
        }

        _distributeRoundsThoughMultipleTargets = false;

        if (towerIDName == string.Empty) towerIDName = inType.ToString();
        // The prefab variant is read by enum name and clamped to at least 1, so a level-0 gatling
        // preview looks up "gatling1".
        int variant = _towerLevels[inType.ToString()];
        if (variant < 1) variant = 1;
        if (overrideLevelNum <= 0)
        {
            newTransform = OTTTDAssets.instance.getTowerTransformByLookup(inType.ToString() + variant);
        }
        else
        {
            newTransform = OTTTDAssets.instance.getTowerTransformByLookup(inType.ToString() + overrideLevelNum);
        }

        // Defaults restored before the switch: no extra rounds, a 10-degree aim tolerance and no
        // homing.
        float roundsReserveBonus = 0.0f;
        attackAngleTolerance = 10.0f;
        _hasHomingWeapon = false;
        // Each kind raises the hit-box Y scale and moves its position up by half that amount,
        // keeping the box bottom in place; gatling adds 100 and 50. Rocket at level 3 gains one
        // extra magazine round.
        switch (inType)
        {
            case GE_GameConst.towerArchType.gatling:
                if (hitBox != null)
                {
                    _initialHitBoxScale += new Vector3(0f, 100f, 0f);
                    hitBox.transform.localPosition += new Vector3(0f, 50f, 0f);
                }
                repairOffset = new Vector3(0f, 50f, 0f);
                break;
            case GE_GameConst.towerArchType.blamwitzer:
                if (hitBox != null)
                {
                    _initialHitBoxScale += new Vector3(0f, 90f, 0f);
                    hitBox.transform.localPosition += new Vector3(0f, 45f, 0f);
                }
                repairOffset = new Vector3(0f, 50f, 0f);

                break;
            case GE_GameConst.towerArchType.velocadrone:
                if (hitBox != null)
                {
                    _initialHitBoxScale += new Vector3(0f, 80f, 0f);
                    hitBox.transform.localPosition += new Vector3(0f, 40f, 0f);
                }
                repairOffset = new Vector3(0f, 50f, 0f);
                break;
            case GE_GameConst.towerArchType.pulseCannon:
                if (hitBox != null)
                {
                    _initialHitBoxScale += new Vector3(0f, 100f, 0f);
                    hitBox.transform.localPosition += new Vector3(0f, 50f, 0f);
                }
                repairOffset = new Vector3(0f, 50f, 0f);
                break;
            case GE_GameConst.towerArchType.omnicannon:
                _distributeRoundsThoughMultipleTargets = true;
                canFireAtAnyAngle = true;
                if (hitBox != null)
                {
                    _initialHitBoxScale += new Vector3(0f, 140f, 0f);
                    hitBox.transform.localPosition += new Vector3(0f, 70f, 0f);
                }
                repairOffset = new Vector3(0f, 50f, 0f);
                break;
            case GE_GameConst.towerArchType.disruptorchet:
                canFireAtAnyAngle = true;
                canHitAirUnits = false;
                if (hitBox != null)
                {
                    _initialHitBoxScale += new Vector3(0f, 80f, 0f);
                    hitBox.transform.localPosition += new Vector3(0f, 40f, 0f);
                }
                repairOffset = new Vector3(0f, 50f, 0f);
                break;
            case GE_GameConst.towerArchType.rocket:
                attackAngleTolerance = 45f;
                if (hitBox != null)
                {
                    _initialHitBoxScale += new Vector3(0f, 90f, 0f);
                    hitBox.transform.localPosition += new Vector3(0f, 45f, 0f);
                }
                _hasHomingWeapon = true;
                if (_towerLevels[towerIDName] == 3)
                {
                    roundsReserveBonus = 1.0f;
                }
                repairOffset = new Vector3(0f, 50f, 0f);
                break;
            case GE_GameConst.towerArchType.needler:
                canFireAtAnyAngle = true;
                attackAngleTolerance = 45f;
                _distributeRoundsThoughMultipleTargets = true;
                _hasHomingWeapon = true;
                if (hitBox != null)
                {
                    _initialHitBoxScale += new Vector3(0f, 100f, 0f);
                    hitBox.transform.localPosition += new Vector3(0f, 50f, 0f);
                }
                repairOffset = new Vector3(0f, 50f, 0f);
                break;
            case GE_GameConst.towerArchType.AABattery:
                if (hitBox != null)
                {
                    _initialHitBoxScale += new Vector3(0f, 100f, 0f);
                    hitBox.transform.localPosition += new Vector3(0f, 50f, 0f);
                }
                repairOffset = new Vector3(0f, 50f, 0f);
                break;
            case GE_GameConst.towerArchType.shock:
                canFireAtAnyAngle = true;
                _distributeRoundsThoughMultipleTargets = true;
                if (hitBox != null)
                {
                    _initialHitBoxScale += new Vector3(0f, 100f, 0f);
                    hitBox.transform.localPosition += new Vector3(0f, 50f, 0f);
                }
                repairOffset = new Vector3(0f, 50f, 0f);
                break;
            case GE_GameConst.towerArchType.healthGun:
                if (hitBox != null)
                {
                    _initialHitBoxScale += new Vector3(0f, 100f, 0f);
                    hitBox.transform.localPosition += new Vector3(0f, 50f, 0f);
                }
                repairOffset = new Vector3(0f, 50f, 0f);
                break;
            case GE_GameConst.towerArchType.shieldEmitter:
                canFireAtAnyAngle = true;
                _distributeRoundsThoughMultipleTargets = true;
                if (hitBox != null)
                {
                    _initialHitBoxScale += new Vector3(0f, 100f, 0f);
                    hitBox.transform.localPosition += new Vector3(0f, 50f, 0f);
                }
                repairOffset = new Vector3(0f, 50f, 0f);
                break;
            default:
                Debug.Log("### installTurret > bad tower type: " + inType);
                break;
        }
        // With no prefab found, only the resets above take effect and an error is logged.
        if (newTransform != null)
        {
            // Rotations are cleared before the weapon is attached; a random yaw is added after
            // setup.
            transform.parent.transform.rotation = Quaternion.identity;
            transform.rotation = Quaternion.identity;

            // Health, aim speed and resistances scale with the full level, so health 300 with
            // healthInc 100 at level 3 gives 600.
            healthBase = GE_GameData.getFloatValForTower(towerIDName, "health") + (GE_GameData.getFloatValForTower(towerIDName, "healthInc") * _towerLevels[towerIDName]);
            setCurrentHealth((int)(healthBase * cH));
            aimSpeed = GE_GameData.getFloatValForTower(towerIDName, "aimSpeed") + (GE_GameData.getFloatValForTower(towerIDName, "aimSpeedInc") * _towerLevels[towerIDName]);

            gameObject.name = newTransform.name;
            if (_healthBar != null && !isHQTower) _healthBar.gameObject.SetActive(true);
            buildName = GE_GameData.getStringValForTower(towerIDName, "buildName");
            buildDescription = GE_GameData.getStringValForTower(towerIDName, "description");

            // Each multiplier is 1 minus the resistance; resP 0.2 and resPInc 0.05 at level 2 give
            // 1 - 0.3 = 0.7 of the damage taken.
            phys_dmg_multiplyer = 1f - (GE_GameData.getFloatValForTower(towerIDName, "resP") + GE_GameData.getFloatValForTower(towerIDName, "resPInc") * _towerLevels[towerIDName]);
            energy_dmg_multiplyer = 1f - (GE_GameData.getFloatValForTower(towerIDName, "resE") + GE_GameData.getFloatValForTower(towerIDName, "resEInc") * _towerLevels[towerIDName]);
            fire_dmg_multiplyer = 1f - (GE_GameData.getFloatValForTower(towerIDName, "resF") + GE_GameData.getFloatValForTower(towerIDName, "resFInc") * _towerLevels[towerIDName]);

            // When a previous weapon reference exists, its yaw carries over so the new turret
            // keeps its heading.
            Quaternion prevWPNRot = Quaternion.identity;
            bool useProw = false;
            if (_wpn != null)
            {
                prevWPNRot = _wpn.transform.rotation;
                useProw = true;
            }

            // Rotation pivots are copied from the prefab when present; otherwise they stay null
            // from the reset above.
            _wpn = _parentSystem.createObjectFromPrefab(newTransform) as GE_BaseWeapon;
            //stow the object's rotation transforms if present
            if (_wpn.wpnRotationXObject) wpnRotationXObject = _wpn.wpnRotationXObject;
            if (_wpn.wpnRotationYObject) wpnRotationYObject = _wpn.wpnRotationYObject;
            _wpn.weaponOwner = this;
            _wpn.transform.parent = transform.parent;
            _wpn.transform.position = turretloc.transform.position;
            if (useProw)
            {
                _wpn.transform.rotation = Quaternion.Euler(new Vector3(0f, prevWPNRot.eulerAngles.y, 0f));
                _currentWeaponRotation = Quaternion.Euler(new Vector3(0f, prevWPNRot.eulerAngles.y, 0f));
            }
            // A weapon with no X pivot gets a yaw-only rotation, which is 0 when there was no
            // previous weapon.
            if (wpnRotationXObject == null)
            {
                _wpn.transform.rotation = Quaternion.Euler(new Vector3(0f, prevWPNRot.eulerAngles.y, 0f));
                _currentWeaponRotation = _wpn.transform.rotation;
            }
            // All damage channels are zeroed, then only the one named by dmgType is set; an
            // unknown type leaves them all at 0.
            _wpn.physicalDamage = 0f;
            _wpn.energyDamage = 0f;
            _wpn.fireDamage = 0f;
            float dmgVal = GE_GameData.getFloatValForTower(towerIDName, "dmg") + (GE_GameData.getFloatValForTower(towerIDName, "dmgInc") * _towerLevels[towerIDName]);
            switch (GE_GameData.getStringValForTower(towerIDName, "dmgType"))
            {
                case "P":
                    _wpn.physicalDamage = dmgVal;
                    break;
                case "E":
                    _wpn.energyDamage = dmgVal;
                    break;
                case "F":
                    _wpn.fireDamage = dmgVal;
                    break;
            }
            // Weapon stats scale by level - 1, so level 1 uses the base values; RPS 2 with RPSInc
            // 0.5 at level 3 gives 3.
            _wpn.roundsPerSec = GE_GameData.getFloatValForTower(towerIDName, "RPS") + (GE_GameData.getFloatValForTower(towerIDName, "RPSInc") * (_towerLevels[towerIDName] - 1));
            _wpn.magSize = GE_GameData.getFloatValForTower(towerIDName, "magSize") + (GE_GameData.getFloatValForTower(towerIDName, "magSizeInc") * (_towerLevels[towerIDName] - 1)) + roundsReserveBonus;
            _wpn.reloadTime = GE_GameData.getFloatValForTower(towerIDName, "reloadTime") + (GE_GameData.getFloatValForTower(towerIDName, "reloadTimeInc") * (_towerLevels[towerIDName] - 1));
            _wpn.setWpnRange(GE_GameData.getFloatValForTower(towerIDName, "range") + (GE_GameData.getFloatValForTower(towerIDName, "rangeInc") * (_towerLevels[towerIDName] - 1)));
            if (_wpn is GE_TurretVelocadrone) (_wpn as GE_TurretVelocadrone).velocadroneLevel = getCurrentLevel();
            // Internal values are refreshed only after every stat above has been assigned.
            _wpn.updateInternalVales();
            _wpn.weaponOwner = this;
            _wpn.transform.localScale = Vector3.one * 1.5f;
            _wpn.findAndLinkHitStateMaterials();

            // Switches to the built visuals: marker hidden, base and shadow shown.
            markerObj.SetActive(false);
            baseObj.SetActive(true);
            if (_shadow) _shadow.gameObject.SetActive(true);

            // Each install adds a random yaw of up to 360 degrees.
            transform.Rotate(0f, UnityEngine.Random.value * 360f, 0f);
            hitBox.transform.localScale = _initialHitBoxScale;

            // This first refresh runs before initPreviewMode sets the level to 0, so in preview
            // mode the second refresh takes the clearing branch.
            updateNearTargets();
            if (previewMode) initPreviewMode();
            _healthBarUpdateOverride = true;
            _aggressionTarget = null;
            updateNearTargets();
            findAggressionTarget();
        }
        else
        {
            Debug.LogError("failed to install tower turret - could not find transform for criteria (type: " + inType + " lvl: " + _towerLevels[towerIDName] + ")");
        }

        // Returns the identity's build cost even when the prefab lookup failed.
        return getBuildCost();
    }

    /// <summary>
    /// installTurret reads the level, so this increment must come before reinstalling for the next
    /// tier's prefab and stats to be used.
    /// </summary>
    public void setUpgradeNum()
    {
        _towerLevels[towerIDName]++;
    }

    /// <summary>
    /// Reinstalls the named kind; the level is changed only by setUpgradeNum or by an override
    /// number.
    /// </summary>
    public void upgrade(string upgradeID, int overrideLevelNum = -1)
    {
        installTurretByName(upgradeID, false, overrideLevelNum);
    }

    /// <summary>
    /// Returns the link name for paths 0 to 2, or logs a warning and returns empty when the path is
    /// unknown or has no link.
    /// </summary>
    public string getTransormationIDByPathNum(int inPath)
    {
        switch (inPath)
        {
            case 0:
                if (GE_GameData.getStringValForTower(towerIDName, "transformLinkA") != string.Empty)
                {
                    return GE_GameData.getStringValForTower(towerIDName, "transformLinkA");
                }
                break;
            case 1:
                if (GE_GameData.getStringValForTower(towerIDName, "transformLinkB") != string.Empty)
                {
                    return GE_GameData.getStringValForTower(towerIDName, "transformLinkB");
                }
                break;
            case 2:
                if (GE_GameData.getStringValForTower(towerIDName, "transformLinkC") != string.Empty)
                {
                    return GE_GameData.getStringValForTower(towerIDName, "transformLinkC");
                }
                break;
        }

        Debug.LogWarning("getTransormationIDByPathNum failed, no path for ID: " + inPath.ToString());
        return string.Empty;
    }

    /// <summary>
    /// Installs the linked kind for paths 0 to 2; an empty link or any other path does nothing. The
    /// new identity's level is raised to 1 if it was 0.
    /// </summary>
    public void transformTowerType(int inPath)
    {
        switch (inPath)
        {
            case 0:
                if (GE_GameData.getStringValForTower(towerIDName, "transformLinkA") != string.Empty)
                {
                    installTurretByName(GE_GameData.getStringValForTower(towerIDName, "transformLinkA"));
                }
                break;
            case 1:
                if (GE_GameData.getStringValForTower(towerIDName, "transformLinkB") != string.Empty)
                {
                    installTurretByName(GE_GameData.getStringValForTower(towerIDName, "transformLinkB"));
                }
                break;
            case 2:
                if (GE_GameData.getStringValForTower(towerIDName, "transformLinkC") != string.Empty)
                {
                    installTurretByName(GE_GameData.getStringValForTower(towerIDName, "transformLinkC"));
                }
                break;
        }//end of switch
    }

    /// <summary>
    /// Each call subtracts one frame of time from the buffer, so after a kill healing starts about
    /// 5 seconds into continuous calls. Setting the buffer to -1 afterwards makes later calls heal
    /// at once until the next kill.
    /// </summary>
    public void repair(float p, bool instant)
    {
        _disableRepairBuffer -= MGTime.deltaTime;
        if (_disableRepairBuffer < 0.0f || instant)
        {
            _disableRepairBuffer = -1.0f;
            heal(p);
        }
        if (_healthBar != null)
        {
            _healthBar.Fill(UIO_FilledSprite.FillType.Radial180, 1.0f, false);
        }
        if (_healthBarUnder != null)
        {
            _healthBarUnder.Fill(UIO_FilledSprite.FillType.Radial180, 0.0f, false);

        }
    }

    /// <summary>
    /// Repairs the nearest damaged tower within 475 units that is not yet in the chain, then
    /// continues from it. chainLevel 2 repairs two towers: 2 becomes 1 and repairs B, 1 becomes 0
    /// and repairs C, then 0 becomes -1 and stops. Marking this tower first keeps it from choosing
    /// itself.
    /// </summary>
    public void chainRepair(float chainLevel, float repairSpeed)
    {
        isInRepairChain = true;
        GE_BaseTower target = null;
        float tSQ = float.MaxValue;
        for (int ti = 0; ti < GE_SubSys_UnitManager.instance.getTowers().Count; ti++)
        {
            GE_BaseTower towerToTest = GE_SubSys_UnitManager.instance.getTowers()[ti] as GE_BaseTower;
            if (towerToTest != null)
            {
                if (towerToTest.getHealthP() < 1.0f && !towerToTest.isInRepairChain)
                {
                    float dSQ = (towerToTest.transform.position - transform.position).sqrMagnitude;
                    // Distances use full 3D positions, compared squared against 475 squared.
                    if (dSQ < 475f * 475f)
                    {
                        if (dSQ < tSQ)
                        {
                            tSQ = dSQ;
                            target = towerToTest;
                        }
                    }
                }
            }
        }
        if (target != null)
        {
            // A line with random width and colours is drawn to the chosen tower even when the
            // chain stops at this step.
            GE_SubSys_FXManager.instance.addGradientGeometryLine(GE_SubSys_FXManager.blendMode.addMode, hitLoc.transform.position, target.hitLoc.transform.position, UnityEngine.Random.value * 7f, UnityEngine.Random.value * Color.white, UnityEngine.Random.value * Color.white, 1.0f, 0.0f, false);
            chainLevel--;
            if (chainLevel >= 0.0f)
            {
                Debug.Log("repairing through chain > repairSpeed: " + repairSpeed);
                target.repair(repairSpeed, false);
                target.chainRepair(chainLevel, repairSpeed);
            }
        }
    }

    /// <summary>
    /// Returns the site to empty: levels zeroed, affectors removed, weapon destroyed, visuals and
    /// hit box reset, health restored and the identity cleared. _wpn must exist when this is
    /// called.
    /// </summary>
    public void sell()
    {
        // The keys are copied first because writing dictionary values while enumerating its Keys
        // can invalidate the enumerator.
        List<string> keys = new List<string>();
        keys.AddRange(_towerLevels.Keys);
        foreach (var key in keys)
        {
            _towerLevels[key] = 0;
        }
        if (_healthBar != null) _healthBar.gameObject.SetActive(false);

        foreach (KeyValuePair<string, GE_BaseUnitAffector> val in _unitAffectors)
        {
            val.Value.removeAffector();
        }
        _unitAffectors.Clear();
        _unitAffectorKeys.Clear();

        _wpn.destruct();
        _wpn = null;
        markerObj.SetActive(true);
        baseObj.SetActive(false);
        if(_shadow != null) _shadow.gameObject.SetActive(false);
        _initialHitBoxScale = _unbuiltHitBoxScale;
        hitBox.transform.localScale = _initialHitBoxScale;
        hitBox.transform.localPosition = _unbuiltHitBoxPosition;
        _aggressionTarget = null;
        _nearbyTargetUnitsArray.Clear();
        // heal also clears _towerDisabled, so a sold site is never left disabled.
        heal(1f);
        pendingDeployment = null;

        towerType = GE_GameConst.towerArchType.installPoint;
        towerIDName = string.Empty;
    }

    /// <summary>
    /// The first mine is stored as given. When one already exists, the new mine is moved to the
    /// tower and the old one destroyed.
    /// </summary>
    public void setDefenderMine(GE_DefenderMine inMine)
    {
        if (_defenderMine != null)
        {
            inMine.setPosition(transform.position);
            _defenderMine.destruct();
        }
        _defenderMine = inMine;
    }

    public override void dealDamage(float dmg, GE_GameConst.dmgType dType, GE_BaseUnit inSourceUnit)
    {
        // Empty sites and HQ towers take no damage.
        if (!hasInstallation() || isHQTower) return;
        // A null source, such as the disabled-tick damage from Update, never triggers the mine.
        if (_defenderMine != null && inSourceUnit != null) _defenderMine.activateDefense(inSourceUnit);
        base.dealDamage(dmg, dType, inSourceUnit);
        if (_wpn != null) _wpn.showDamage();
    }

    public override void heal(float p)
    {
        base.heal(p);
        _healthBarUpdateOverride = true;
        // The flag is still set here, so updateNearTargets takes its clearing branch and the
        // revived tower starts with an empty list and no target.
        if (_towerDisabled)
        {
            _aggressionTarget = null;
            updateNearTargets();
        }
        _towerDisabled = false;
    }

    protected override void setBaseDisplay()
    {
        base.setBaseDisplay();
    }

    /// <summary>
    /// On rewind, spreading kinds rotate to their next nearby target.
    /// </summary>
    protected override void setAttackDisplay(bool rewind)
    {
        base.setAttackDisplay(rewind);
        if (rewind)
        {
            if (_distributeRoundsThoughMultipleTargets)
            {
                shiftFirstUnitNearByTargetsToLast();
            }
        }
    }

    /// <summary>
    /// A disabled tower or preview never attacks; otherwise the weapon must accept the current
    /// target before the base checks run. _wpn must exist.
    /// </summary>
    protected override bool canAttack()
    {
        if (_towerDisabled || previewMode) return false;
        if (!_wpn.canFire(_aggressionTarget)) return false;
        return base.canAttack();
    }

    /// <summary>
    /// Every mesh of the weapon gets the transparent material. The level is set to 0 so targeting
    /// and attacks stay off, and the site shows its empty visuals and hit box.
    /// </summary>
    private void initPreviewMode()
    {
        if (_wpn != null)
        {
            MeshFilter[] wmfs = _wpn.gameObject.GetComponentsInChildren<MeshFilter>();
            foreach (MeshFilter mf in wmfs)
            {
                mf.renderer.sharedMaterial = OTTTDAssets.instance.mat_transWhite;
            }
        }
        _towerLevels[towerIDName] = 0;
        markerObj.SetActive(true);
        baseObj.SetActive(false);
        if(_shadow != null) _shadow.gameObject.SetActive(false);
        _initialHitBoxScale = _unbuiltHitBoxScale;
        hitBox.transform.localScale = _initialHitBoxScale;
        hitBox.transform.localPosition = _unbuiltHitBoxPosition;
    }

    /// <summary>
    /// The inTarget argument is not used; the shot goes at _aggressionTarget. For spreading kinds,
    /// a list [A, B, C] becomes [B, C, A] after a shot at A, and B is targeted if valid.
    /// </summary>
    protected override void attackTarget(GE_BaseUnit inTarget)
    {
        if (_towerLevels[towerIDName] > 0 && !_towerDisabled && !previewMode)
        {
            base.attackTarget(_aggressionTarget);
            if (_distributeRoundsThoughMultipleTargets)
            {
                _aggressionTarget = null;
                shiftFirstUnitNearByTargetsToLast();
            }
        }
    }
    
    protected override void sortNearbyTargetsList()
    {
        base.sortNearbyTargetsList();
    }

    protected virtual void shiftFirstUnitNearByTargetsToLast()
    {
        if (_nearbyTargetUnitsArray.Count > 0)
        {
            GE_BaseUnit firstUnit = _nearbyTargetUnitsArray[0];
            _nearbyTargetUnitsArray.Remove(firstUnit);
            _nearbyTargetUnitsArray.Add(firstUnit);
            // The target is replaced only when the new head is valid; otherwise it keeps its
            // previous value, which may be null after attackTarget.
            if (validateAggressionTarget(_nearbyTargetUnitsArray[0]))
            {
                _aggressionTarget = _nearbyTargetUnitsArray[0];
            }
        }
    }

    /// <summary>
    /// Only built, enabled, non-preview towers gather nearby targets; all others have their list
    /// cleared.
    /// </summary>
    protected override void updateNearTargets()
    {
        if (_towerLevels[towerIDName] > 0 && !_towerDisabled && !previewMode)
        {
            base.updateNearTargets();
            //health gun fix
            if (selfTargetCheck)
            {
                if (_aggressionTarget == this) _aggressionTarget = null;
                // The list is walked backward so removals do not skip entries.
                for (int i = _nearbyTargetUnitsArray.Count - 1; i >= 0; i--)
                {
                    if (_nearbyTargetUnitsArray[i] == this)
                    {
                        _nearbyTargetUnitsArray.Remove(this);
                        continue;
                    }
                    if (towerType == GE_GameConst.towerArchType.healthGun)
                    {
                        if (_nearbyTargetUnitsArray[i].getHealthP() >= 1.0f)
                        {
                            _nearbyTargetUnitsArray.Remove(_nearbyTargetUnitsArray[i]);
                        }
                    }
                }
            }
        }
        else
        {
            _nearbyTargetUnitsArray.Clear();
        }
    }//end of method updateNearTargets

    /// <summary>
    /// Herocorp targeting includes towers, and with them this one, which is what selfTargetCheck
    /// filters out. Any other targeting type leaves the list empty.
    /// </summary>
    protected override void updateTotalTargets()
    {
        _totalTargetUnitsArray.Clear();
        switch (targetType)
        {
            case GE_GameConst.towerTargettingType.enemies:
                _totalTargetUnitsArray.AddRange(GE_SubSys_UnitManager.instance.getEnemies());
                _totalTargetUnitsArray.AddRange(GE_SubSys_UnitManager.instance.getVillains());
                break;
            case GE_GameConst.towerTargettingType.herocorp:
                _totalTargetUnitsArray.AddRange(GE_SubSys_UnitManager.instance.getHeroes());
                _totalTargetUnitsArray.AddRange(GE_SubSys_UnitManager.instance.getTowers());
                _totalTargetUnitsArray.AddRange(GE_SubSys_UnitManager.instance.getHCIVehicles());
                break;
            case GE_GameConst.towerTargettingType.heroes:
                _totalTargetUnitsArray.AddRange(GE_SubSys_UnitManager.instance.getHeroes());
                break;
        }
    }

    protected override void createHealthBar()
    {
        // HQ towers never get a bar, and an existing bar is not recreated.
        if (_healthBar != null || isHQTower) return;
        _healthBar = _parentSystem.createCustomSprite<UIO_FilledSprite>("gRadialProgressQuarter");
        _healthBar.Fill(UIO_FilledSprite.FillType.Radial180, 1.0f, false);
        _healthBarUnder = _parentSystem.createCustomSprite<UIO_FilledSprite>("gRadialProgressQuarterEmpty");
        _healthBarUnder.Fill(UIO_FilledSprite.FillType.Radial180, 0.0f, false);
        _healthBarUnder.transform.parent = _healthBar.transform;
        _healthBarUnder.LPZ();
        // The bar is rotated 90 degrees about X to lie flat and scaled to 0.65.
        _healthBar.transform.rotation = Quaternion.Euler(new Vector3(90f, 180f, 0f));
        _healthBar.transform.localScale = Vector3.one * 0.65f;
        _healthBarUpdateOverride = false;
    }

    protected override void updateHealthBar()
    {
        if (_healthBar == null) return;
        // The bars refill only when FillAmount differs from _health; the position follows the
        // tower plus its offset every frame.
        if (_healthBar.FillAmount != _health)
        {
            _healthBar.Fill(UIO_FilledSprite.FillType.Radial180, getHealthP(), true);
            _healthBarUnder.Fill(UIO_FilledSprite.FillType.Radial180, 1.0f - getHealthP(), false);
        }
        _healthBar.transform.position = transform.position + _healthBarOffset;
	}

    public override void Update()
    {
        base.Update();
        if (isInUI) return;
        // The chain marks are cleared every frame, so each frame's chainRepair starts fresh.
        isInRepairChain = false;
        // Any positive health ends the disabled state, so the effects below run only at zero
        // health.
        if (getHealthP() > 0.0f) _towerDisabled = false;
        // The effects are skipped on frames whose time step is 0.01 or less. Each frame has a 5%
        // chance of a smoke puff and a 5% chance of starting a bolt that lasts 10 frames.
        if (_towerDisabled && MGTime.deltaTime > 0.01f)
        {
            if (UnityEngine.Random.value > 0.95f)
            {
                GE_SubSys_FXManager.instance.createToonPuffAtLocation(hitLoc.transform.position + new Vector3(MathLib.rsplit * 75f, MathLib.rsplit * 75f, MathLib.rsplit * 75f));
            }
            if (UnityEngine.Random.value > 0.95f)
            {
                _disabledBolts = 10f;
                _dbpA = hitLoc.transform.position + new Vector3(MathLib.rsplit * 75f, 0f, MathLib.rsplit * 75f);
                _dbpB = hitLoc.transform.position + new Vector3(MathLib.rsplit * 75f, 0f, MathLib.rsplit * 75f);
                _dbpB.y = 0f;
            }
            _disabledBolts--;
            if (_disabledBolts > 0.0f)
            {
                _dbpB.x += (MathLib.rsplit * 9f);
                _dbpB.z += (MathLib.rsplit * 9f);
                GE_SubSys_FXManager.instance.createXZLightningRay(_dbpA, _dbpB, OTTTDAssets.instance.color_fx_shockBolts, 1, 6, 10f, MathLib.R45, 0f, 0f);
            }
            _disabledTimer += MGTime.deltaTime;
            if (_disabledTimer > 0.25f)
            {
                dealDamage(1.0f, GE_GameConst.dmgType.physical, null);
            }
        }
        // A preview ghost loses its weapon as soon as it is deselected.
        if (previewMode && !isSelected && _wpn != null)
        {
            _wpn.destruct();
            _wpn = null;
        }
        // The marker scale eases toward 1 by a delta10 fraction of the gap each frame and snaps to
        // 1 above 0.99.
        if (!_completeMarkeRreveal && markerObj.activeSelf)
        {
            markerObj.transform.localScale += (Vector3.one - markerObj.transform.localScale) * MGTime.delta10;
            if (markerObj.transform.localScale.x > 0.99f)
            {
                markerObj.transform.localScale = Vector3.one;
                _completeMarkeRreveal = true;
            }
        }
        if (_wpn != null)
        {
            // While disabled, the tilt accelerates to its full -35 degree roll and stops there.
            // After recovery the speed turns negative and the tilt falls back, clamping at 0.
            if (_towerDisabled)
            {
                _disableRXDropSpeed += 0.025f * MGTime.deltaP;
                _disableRXDrop += _disableRXDropSpeed * MGTime.deltaP;
                if (_disableRXDrop > 1.0f)
                {
                    _disableRXDrop = 1.0f;
                    _disableRXDropSpeed = 0.0f;
                }
            }
            else
            {
                _disableRXDrop += _disableRXDropSpeed * MGTime.deltaP;
                _disableRXDropSpeed -= 0.025f * MGTime.deltaP;
                if (_disableRXDrop < 0.0f)
                {
                    _disableRXDrop = 0.0f;
                    _disableRXDropSpeed = 0.0f;
                }
            }
            _wpn.transform.rotation = Quaternion.Euler(new Vector3(_wpn.transform.rotation.eulerAngles.x, _wpn.transform.rotation.eulerAngles.y, -35f * _disableRXDrop));
        }
    }

    /// <summary>
    /// Omnicannon icons rise with level, 150 + 50 * level, so level 2 gives 250; all other kinds
    /// use 200.
    /// </summary>
    public override Vector3 GetAffectorIconHeight()
    {
        if (towerType == GE_GameConst.towerArchType.omnicannon)
        {
            return Vector3.up * (150 + (50 * getCurrentLevel()));
        }
        return Vector3.up * 200;
    }

}//end of class
