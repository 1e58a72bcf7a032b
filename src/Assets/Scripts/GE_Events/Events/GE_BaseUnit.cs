/*
 * Base behaviour for combat units that move, pick targets, turn their body and weapon, fire, take
 * damage and show a health bar. init creates the collections, sets health, links hit-flash
 * materials and installs the weapon, and must run before any other method here. Update then runs
 * one fixed pipeline per frame: timers and ground position, target-list refresh and target
 * seeking, body and weapon rotation, health bar and hit flash, movement, affector upkeep,
 * attacking, move-speed recovery and, once dead, destruct. Damage flows through dealDamage, where
 * named affectors can change it before the per-type multipliers apply, and a kill goes through
 * killUnit. The affector dictionary and its key snapshot list are shared by those paths and must
 * be kept in step.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Overrides init, Start, Update and destruct of MGBaseObject, and each override chains to the base
/// call.
/// </summary>
public class GE_BaseUnit : MGBaseObject { // base class for enemies, sentries, bosses, etc.
    [SerializeField]
    protected string unitName = "unnamed";

    public GE_BaseUnit() {
    }

    public virtual string UnitName {
        get { return unitName;  }
        set { unitName = value; }
    }

    //- vars
    [HideInInspector]
    public bool canDie = true;
    [HideInInspector]
    public bool isInUI = false;
    /// <summary>
    /// Turns on the Debug.Log trace in findAggressionTarget.
    /// </summary>
    public bool doLog = false;
    /// <summary>
    /// Set through setUnitManager. destruct removes the unit from this manager and then drops the
    /// reference.
    /// </summary>
    GE_SubSys_UnitManager _unitManager;
    /// <summary>
    /// Lets the affector loops be skipped. addAffector sets it, and Update clears it once the
    /// dictionary empties.
    /// </summary>
    protected bool _hasAffectors = false;
    /// <summary>
    /// Keyed by affectorName, so a unit holds at most one affector of each name.
    /// </summary>
    protected Dictionary<string, GE_BaseUnitAffector> _unitAffectors;
    /// <summary>
    /// Snapshot of the dictionary keys. The loops walk it backwards so entries can be removed from
    /// the dictionary mid-loop, and it is rebuilt after every add and after any removal in Update.
    /// </summary>
    protected List<string> _unitAffectorKeys;
    /// <summary>
    /// When true, movement follows the body's facing (_currentTurnRotation). Otherwise the unit
    /// steps straight toward the target position.
    /// </summary>
    public bool canOnlyMoveForwards = true;
    public bool dampenMovementByTurnDiff = true;
    protected GE_BaseWeapon _wpn;
    protected GE_BaseArmour _armour;
    protected bool _audibleDeathInBackground = false;
    protected bool _audibleAttackInBackground = false;
    public BoxCollider hitBox;
    /// <summary>
    /// Added to an attacker's squared range when that attacker tests this unit. A negative value is
    /// dropped to zero when this unit is already targeting that attacker.
    /// </summary>
    public float targettableSqrRangeExtendModifier = 0.0f;
    /// <summary>
    /// Backstab share of the damage bonus, recomputed on each attack in attackTarget and also read
    /// by unitDPS.
    /// </summary>
    float _backstabBonusCurrent = 0.0f;
    [HideInInspector]
    public float hitSelectionRadius = 500.0f;
    /// <summary>
    /// Captured in init so setHitboxExpansion always scales from the original size. For example,
    /// calling it with 2 twice still gives twice the original, not four times.
    /// </summary>
    protected Vector3 _initialHitBoxScale = Vector3.one;
    [HideInInspector] public Vector3 hitSelectionOffset = new Vector3(0, 0, 0);
    [HideInInspector]
    public bool isSelected = false;
    [HideInInspector]
    public bool showSelectionRing = false;
    /// <summary>
    /// A plain distance. Update squares it before comparing it with a squared distance.
    /// </summary>
    public float nearAimThreshhold = 100.0f;
    [HideInInspector]
    public float selectionRingScale = 1.0f;
    [HideInInspector]
    public bool camVis = false;
    /// <summary>
    /// Hit-flash countdown. dealDamage sets it to 2, and Update subtracts MGTime.deltaP while hit
    /// materials are shown.
    /// </summary>
    [HideInInspector]
    public float dmgDisplay = 0.0f;
    protected bool _hasHomingWeapon = false;
    /// <summary>
    /// This field and additionalDamage are zeroed every Update after movement and before the
    /// affector pass. Only values written from that point on in the frame reach the attack.
    /// </summary>
    public float arbitraryDynamicDMGBonusMultipier = 0.0f;
    public float backstabDMGBonusMultipier = 0.0f;
    public float additionalDamage = 0.0f;
    public float criticalChanceBonus = 0.0f;
    public GameObject hitLoc;
    public bool canMove = true;
    public bool canMoveAndShoot = false;
    public bool airBourne = false;
    public bool canHitAirUnits = true;
    public bool canHitGroundUnits = true;
    public bool lineOfSightRestricted = true;
    public bool hasIndependantlyRotatingWeapon = false;
    public float attackAngleTolerance = 10.0f;
    public bool canFireAtAnyAngle = false;
    public bool restrictMainRotationToYAxis = true;
    public bool explodeOnDeath = false;
    /// <summary>
    /// Hold time set to 5 by each write to moveSpeedMultiplyer. The multiplier only starts easing
    /// back to 1 after this reaches zero.
    /// </summary>
    float _moveSpeedMultiplyerBuffer = 0.0f;
    public float healthBase = 100.0f;
    /// <summary>
    /// Current health. init sets it from healthBase, and the rest of the code keeps it in the range
    /// 0 to healthBase except through setCurrentHealth.
    /// </summary>
    protected float _health = 100.0f;
    public float shieldScale = 1.0f;
    /// <summary>
    /// Per-type damage scalars, applied in dealDamage after the affectors have changed the amount.
    /// </summary>
    public float phys_dmg_multiplyer = 1.0f;
    public float energy_dmg_multiplyer = 1.0f;
    public float fire_dmg_multiplyer = 1.0f;
    [HideInInspector]
    public float healSpeed = 0.004f;
    public float moveSpeedBase = 1.0f;
    float _moveSpeedMultiplyer = 1.0f;
    /// <summary>
    /// Floor for moveSpeedMultiplyer, so a slow never stops the unit fully.
    /// </summary>
    public float minimumSlowAmount = 0.01f;
    [HideInInspector]
    public float moveSpeed = 0.0f;
    protected float _healthBarScale = 1.0f;
    public float moveInertia = 0.1f;
    /// <summary>
    /// Slerp factor per MGTime.deltaP step. Zero turns off the body-rotation step in Update.
    /// </summary>
    public float turnSpeed = 0.06f;
    public float aimSpeed = 0.06f;
    public GameObject weaponParent;
    public Transform weaponPrefab;
    public GameObject wpnRotationYObject;
    public GameObject wpnRotationXObject;
    protected UIO_FilledSprite _healthBar;
    protected UIO_FilledSprite _healthBarUnder;
    protected Vector3 _healthBarOffset;
    protected GE_BaseUnit _aggressionTarget;
    /// <summary>
    /// Squared ground distance to the target, written in canAttack and handed to the weapon's
    /// damage-bonus call.
    /// </summary>
    protected float _aggressionTargetProximity;
    /// <summary>
    /// When true, findAggressionTarget sorts the near list by genericSortingMetric and takes the
    /// first valid unit in range instead of the nearest.
    /// </summary>
    protected bool _pickFirstAggressionTargetInSortedList = false;
    protected bool _attackingTarget = false;
    protected Vector3 _targetPosition;
    protected float _targetPositionProximityThreshhold = 2.00f;
    protected bool _isAtTargetPosition = true;
    /// <summary>
    /// Compared with a squared distance, so 400 means the unit stops within 20 units of its target
    /// position.
    /// </summary>
    protected float _targetLocationThreshhold = 400.00f;
    protected Vector3 _currentMovementVector = Vector3.zero;
    protected Quaternion _currentTurnRotation = Quaternion.identity;
    protected Quaternion _currentWeaponRotation = Quaternion.identity;
    [HideInInspector]
    public Vector3 groundPosition;
    protected Material _weaponMaterial;
    protected float _sqrDistToTargetPosition;
    /// <summary>
    /// A distance. Zero turns off slowing near the target position.
    /// </summary>
    protected float _movementEaseThreshhold = 0.0f;
    protected float _aimDiffAngle = 0;
    /// <summary>
    /// Angle in degrees between the current and the wanted body rotation. It is compared with
    /// attackAngleTolerance and used to dampen movement.
    /// </summary>
    protected float _turnDiffAngle = 0;
    protected float _seekTargetInterval = 1.0f;
    protected float _nearTargetsUpdateInterval = 5.0f;
    /// <summary>
    /// Seek runs every 1 time unit and the near-list refresh every 5. init starts both timers at
    /// random points so units do not all search on the same frame.
    /// </summary>
    protected float _seekTargetTimer = 0.0f;
    protected float _nearTargetsUpdateTimer = 0.0f;
    /// <summary>
    /// These timers throttle the line-of-sight check: a raycast at most every 1 and a re-measure of
    /// the target distance every 2.
    /// </summary>
    protected float _lastEnemyMagCheckDelay = 2.0f;
    protected float _lastEnemyMagCheckTimer = 0.0f;
    protected float _lastEnemyLOSRaycastTimer = 0.0f;
    protected float _lastEnemyLOSRaycastDelay = 1.0f;
    /// <summary>
    /// Added to the barrel exit position to give the start of the line-of-sight ray.
    /// </summary>
    protected Vector3 LOSRaySourceOffset = Vector3.zero;
    /// <summary>
    /// Cached barrel-to-target distance, reused as the ray length until it is re-measured.
    /// </summary>
    protected float _LOSCheckTargetMag = 0.0f;
    protected GE_BaseUnit _LOSCheckLastTarget = null;
    [HideInInspector]
    public float genericSortingMetric = 0.0f;
    /// <summary>
    /// The full candidate list, filled by updateTotalTargets or setTotalTargetsOverride. The near
    /// list is the subset that updateNearTargets keeps by range and by air/ground type.
    /// </summary>
    protected List<GE_BaseUnit> _totalTargetUnitsArray;
    protected List<GE_BaseUnit> _nearbyTargetUnitsArray;
    /// <summary>
    /// When true, Update calls destruct in the same frame the unit is found dead.
    /// </summary>
    protected bool _destructOnDeath = true;
    protected bool _hasHitStateMaterials = false;
    protected bool _isCurrentlyUsingHitStateMaterials = false;
    protected bool _automaticallyLinkHitStateMaterials = true;
    /// <summary>
    /// When set, updateMaterials puts this material on every linked renderer whatever the hit
    /// state.
    /// </summary>
    protected Material _baseMaterialOverride;
    protected List<GE_DMGNode> _dmgNodes;
    protected List<GE_DMGNode> _skinnedDmgNodes;
    MeshRenderer[] _mrArray;
    SkinnedMeshRenderer[] _smrArray;
    public GameObject customShadow;
    protected GameObject _shadow;
    public float selfSourcedGibLifespanMultiplier = 1.0f;
    public float bigGibExplosiveMultiplier = 1.0f;

    ///===============================================

    protected bool _isDead = false;
    protected bool _hasDestructed = false;


    protected bool _healthBarUpdateOverride = false;


    /// <summary>
    /// Loop counter shared by most loops in the class. A loop must not call into another method
    /// that also uses it, or the count is overwritten.
    /// </summary>
    protected int i = 0;
    //- override funcs
    public override void init() {
        // The order matters: the lists must exist before findAndLinkHitStateMaterials clears them
        // and before any affector or target call.
        base.init();
        
        // Falls back to the unit's own object, so aiming, line of sight and health-bar placement
        // always have a point to use.
        if (hitLoc == null) {
            hitLoc = gameObject;
        }

        _dmgNodes = new List<GE_DMGNode>();
        _skinnedDmgNodes = new List<GE_DMGNode>();

        _unitAffectors = new Dictionary<string, GE_BaseUnitAffector>();
        _unitAffectorKeys = new List<string>();

        _totalTargetUnitsArray = new List<GE_BaseUnit>();
        _nearbyTargetUnitsArray = new List<GE_BaseUnit>();

        // Example: Random.value 0.3 gives a timer of 0.3, so the first seek comes after 0.7 more
        // time.
        _seekTargetTimer = Random.value * _seekTargetInterval;
        _nearTargetsUpdateTimer = Random.value * _nearTargetsUpdateInterval;

        _health = healthBase;
        _healthBarOffset = new Vector3(0, h + 90, -25);
        // Runs before installDefaultWeapon, so only renderers already under this object are linked
        // for the hit flash.
        if ( _automaticallyLinkHitStateMaterials) {
            findAndLinkHitStateMaterials();
        }
        _aggressionTarget = null;

        installDefaultWeapon();

        // Records the starting hitbox scale for setHitboxExpansion.
        if (hitBox != null) {
            _initialHitBoxScale = hitBox.transform.localScale;
        }

    }

    public List<GE_BaseUnit> getNearTargets() {
        // Returns the live list, which updateNearTargets clears and refills in place.
        return _nearbyTargetUnitsArray;
    }

    public void setUnitManager(GE_SubSys_UnitManager inUnitManager) {
        _unitManager = inUnitManager;
    }

    public virtual bool isDead {
        get { return _isDead; }
    }

    public bool isMarked {
        // A unit counts as marked exactly when it holds an affector named "mark".
        get { return (getAffectorNamed("mark") == null) ? false : true; }
    }

    /// <summary>
    /// Each damage property reads the weapon's value and gives 0 when there is no weapon.
    /// </summary>
    public float dmgPhys {
        get {
            if (_wpn == null) {
                return 0;
            }
            return _wpn.physicalDamage;
        }
    }
    public float dmgEnergy {
        get {
            if (_wpn == null) {
                return 0;
            }
            return _wpn.energyDamage;
        }
    }
    public float dmgFire {
        get {
            if (_wpn == null) {
                return 0;
            }
            return _wpn.fireDamage;
        }
    }
    public virtual bool displayUnitInfo {
        get {
            return true;
        }
    }
    public bool hasWeapon() {
        return (_wpn != null);
    }

    public virtual GE_BaseWeapon getWPN() {
        // Logs an error when there is no weapon but still returns null.
        if (_wpn == null) {
            Debug.LogError("_wpn is null > this: " + this + " unitname: " + unitName);
        }
        return _wpn;
    }

    /// <summary>
    /// Applies the same augments attackTarget uses, reads dps and then resets them, so reading it
    /// leaves no augments on the weapon. The backstab share comes from the last attack.
    /// </summary>
    public float unitDPS {
        get {
            float theReturn = 0;
            if (_wpn != null) {
                _wpn.setDMGBonusMultiplierBase(arbitraryDynamicDMGBonusMultipier + _backstabBonusCurrent);
                _wpn.addDMGBonusMultiplierByAggressionTarget(_aggressionTarget, _aggressionTargetProximity);
                _wpn.addBonusDMG(additionalDamage);
                theReturn = _wpn.dps;
                _wpn.resetDMGAugments();
            }

            return theReturn;
        }
    }

    public GE_BaseUnit getAggressionTarget() {
        return _aggressionTarget;
    }

    public override void Start() {
        base.Start();
    }

    /// <summary>
    /// Each write restarts the 5-unit hold and clamps the value. With minimumSlowAmount 0.01,
    /// writing 0 stores 0.01. After the hold, Update eases the value back to 1.
    /// </summary>
    public float moveSpeedMultiplyer {
        get {
            return _moveSpeedMultiplyer;
        }
        set {
            _moveSpeedMultiplyerBuffer = 5.0f;
            if (value < minimumSlowAmount) {
                _moveSpeedMultiplyer = minimumSlowAmount;
            }
            else {
                _moveSpeedMultiplyer = value;
            }
        }
    }

    /// <summary>
    /// p scales the original hitbox size. For example, 1.5 makes it half again as large.
    /// </summary>
    public void setHitboxExpansion(float p) {
        if (hitBox != null) {
            hitBox.transform.localScale = _initialHitBoxScale * p;
        }
    }

    /// <summary>
    /// Tears down in order: unregister from the manager, shadow, health bar, weapon and affectors,
    /// then the base class. A second call only adds a warning.
    /// </summary>
    public override void destruct() {

        if(_hasDestructed) {
            Debug.LogWarning("calling destruct more than once on BaseUnit: " + unitName );
        }

        if (_unitManager != null) {
            _unitManager.removeObject(this);
            _unitManager = null;
        }

        if (_shadow != null) {
            Destroy(_shadow.gameObject);
            _shadow = null;
        }

        if(_healthBar != null) {
            _healthBar.destruct();
            _healthBar = null;
        }

        if(_wpn != null) {
            _wpn.destruct();
            _wpn = null;
        }

        // Each affector is told to remove itself before the dictionary is cleared. Clear comes
        // after the loop because the loop enumerates the dictionary.
        foreach (KeyValuePair<string, GE_BaseUnitAffector> kvp in _unitAffectors) {
            kvp.Value.removeAffector();
        }
        _unitAffectors.Clear();

        // Pooled objects never set this flag, so reusing them does not raise the repeat warning.
        if(!isMemberOfObjectPool) {
            _hasDestructed = true;
        }

        base.destruct();
    }

    public virtual bool isValidAggressionTarget() {
        // An invisible unit can be targeted only while it is marked.
        if(_isInvisible && !isMarked ) {
            return false;
        }
        return true;
    }

    public bool isCloaked {
        get {
            return _isInvisible;
        }
    }

    //- get /set properties
    public virtual Vector3 targetPosition {
        get {
            return _targetPosition;
        }
        set {
            _targetPosition = value;
        }
    }

    /// <summary>
    /// Sets the move goal too, so doMovement sees no distance and the unit does not walk back to
    /// its old goal.
    /// </summary>
    public void setPosition(Vector3 inPosition) {
        transform.position = inPosition;
        _targetPosition = inPosition;
    }

    /// <summary>
    /// Both gib queries pass to the weapon and give neutral values (zero vector, 0) without one.
    /// </summary>
    public Vector3 getGibForceBias(GE_BaseUnit gibUnit) {
        if (_wpn != null)
            return _wpn.getGibForceBias(gibUnit);
        return Vector3.zero;
    }

    public float getGibExplosiveBonus() {
        if (_wpn != null)
            return _wpn.getGibExplosiveBonus();
        return 0;
    }

    /// <summary>
    /// onAffectorAdded runs before any same-named affector is removed. A second affector with the
    /// same name replaces the first after calling its removeAffector, so applying a slow twice
    /// restarts it rather than stacking.
    /// </summary>
    public void addAffector(GE_BaseUnitAffector inAffector) {
        inAffector.onAffectorAdded(this);
        if (_unitAffectors.ContainsKey(inAffector.affectorName)) {
            _unitAffectors[inAffector.affectorName].removeAffector();
            _unitAffectors.Remove(inAffector.affectorName);
        }
        _unitAffectors.Add(inAffector.affectorName, inAffector);
        inAffector.affectedUnit = this;
        _hasAffectors = true;
        // Rebuilds the key snapshot so the next backward loops see the new key.
        _unitAffectorKeys.Clear();
        _unitAffectorKeys.AddRange(_unitAffectors.Keys);
    }

    public GE_BaseUnitAffector getAffectorNamed(string inName) {
        // Returns null when no affector has that name.
        if (_unitAffectors.ContainsKey(inName)) {
            return _unitAffectors[inName];
        }
        return null;
    }

    //- utility
    public virtual void createShadow() {
        if (customShadow != null) {
            _shadow = customShadow;
        }
        else {
            Transform shadowTrans = (Transform)(Instantiate(OTTTDAssets.instance.smallShadow, new Vector3(transform.position.x, 0.1f, transform.position.z), Quaternion.identity));
            _shadow = shadowTrans.gameObject;
        }

        if (restrictMainRotationToYAxis) {
            _shadow.transform.parent = transform.parent;
        }
        _shadow.transform.parent = transform.parent;
        _shadow.transform.position = transform.position + new Vector3(0, 0.1f, 0);
        
    }

    /// <summary>
    /// Clears and rebuilds both node lists from every child renderer, inactive ones included. An
    /// override replaces each renderer's sharedMaterial first, so the hit variant is derived from
    /// the override.
    /// </summary>
    public virtual void findAndLinkHitStateMaterials(Material baseMaterialOverride = null) {
        _baseMaterialOverride = baseMaterialOverride;
        _dmgNodes.Clear();
        _skinnedDmgNodes.Clear();
        _mrArray = gameObject.GetComponentsInChildren<MeshRenderer>(true);
        foreach (MeshRenderer mr in _mrArray) {
            if (baseMaterialOverride != null) {
                mr.sharedMaterial = baseMaterialOverride;
            }
            linkHitMaterial(mr);
        }

        _smrArray = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        foreach (SkinnedMeshRenderer smr in _smrArray) {
            if (baseMaterialOverride != null) {
                smr.sharedMaterial = baseMaterialOverride;
            }
            linkSkinnedHitMaterial(smr);
        }
    }

    /// <summary>
    /// Only materials using the "Unlit/Texture" shader get a hit variant. It is looked up as the
    /// name plus "_hit", or created and stored through addHitMaterialToLookup. Renderers without a
    /// variant get no node and never flash.
    /// </summary>
    protected virtual void linkHitMaterial(MeshRenderer mr) {
        Material baseMat = mr.sharedMaterial;
        Material hitMat = null;
        if (baseMat != null) {
            if (baseMat.shader.name == "Unlit/Texture") {
                if (OTTTDAssets.instance.hitMaterialLookup.ContainsKey(baseMat.name + "_hit")) {
                    hitMat = (Material)OTTTDAssets.instance.hitMaterialLookup[baseMat.name + "_hit"];

                }
                else {
                    hitMat = OTTTDAssets.instance.addHitMaterialToLookup(baseMat);
                }
            }
        }
        else {
            // A renderer with no material is logged and left out.
            Debug.LogError("base material is missing on " + mr.gameObject.name);
        }

        if (hitMat != null) {
            GE_DMGNode tmpDnode = new GE_DMGNode();
            tmpDnode.mr = mr;
            tmpDnode.mat_base = baseMat;
            tmpDnode.mat_hit = hitMat;
            _dmgNodes.Add(tmpDnode);
            _hasHitStateMaterials = true;
        }
    }

    /// <summary>
    /// Same as linkHitMaterial for skinned renderers, stored in a separate list because the node
    /// holds the renderer in a different field.
    /// </summary>
    protected virtual void linkSkinnedHitMaterial(SkinnedMeshRenderer smr) {
        Material baseMat = smr.sharedMaterial;
        Material hitMat = null;
        if (baseMat != null) {
            if (baseMat.shader.name == "Unlit/Texture") {
                if (OTTTDAssets.instance.hitMaterialLookup.ContainsKey(baseMat.name + "_hit")) {
                    hitMat = (Material)OTTTDAssets.instance.hitMaterialLookup[baseMat.name + "_hit"];

                }
                else {
                    hitMat = OTTTDAssets.instance.addHitMaterialToLookup(baseMat);
                }
            }
        }
        else {
            Debug.LogError("base material is missing on " + smr.gameObject.name);
        }

        if (hitMat != null) {
            GE_DMGNode tmpDnode = new GE_DMGNode();
            tmpDnode.smr = smr;
            tmpDnode.mat_base = baseMat;
            tmpDnode.mat_hit = hitMat;
            _skinnedDmgNodes.Add(tmpDnode);
            _hasHitStateMaterials = true;
        }
    }

    public virtual void installDefaultWeapon() {
        // A missing prefab is only logged. setWeaponFromPrefab still runs with it.
        if (weaponPrefab == null) {
            Debug.LogError("weaponPrefab is null on " + unitName);
        }
        setWeaponFromPrefab(weaponPrefab, weaponParent);
    }

    /// <summary>
    /// The prefab is created through _parentSystem and cast with as, so a prefab without a
    /// GE_BaseWeapon gives null. The homing flag is only ever set here, never cleared.
    /// </summary>
    public GE_BaseWeapon setWeaponFromPrefab(Transform inWpnPrefab, GameObject parentObj) {

        GE_BaseWeapon wpn = (_parentSystem.createObjectFromPrefab(inWpnPrefab)) as GE_BaseWeapon;
        if (wpn.isHoming) {
            _hasHomingWeapon = true;
        }
        setWeapon(wpn, parentObj);
        return wpn;
    }

    /// <summary>
    /// The rotation is copied before parenting, then the local position and scale are reset, so the
    /// weapon sits at the parent's origin with the parent's orientation. Rotation pivots come from
    /// the weapon only when it supplies them. Otherwise the inspector values are kept.
    /// </summary>
    public void setWeapon(GE_BaseWeapon inWeapon, GameObject parentObj) {
        _wpn = inWeapon;
        _wpn.weaponOwner = this;
        _wpn.transform.rotation = parentObj.transform.rotation;
        _wpn.transform.parent = parentObj.transform;
        _wpn.transform.localPosition = Vector3.zero;
        _wpn.transform.localScale = Vector3.one;
        if (_wpn.wpnRotationYObject != null) {
            wpnRotationYObject = _wpn.wpnRotationYObject;
        }
        if (_wpn.wpnRotationXObject != null) {
            wpnRotationXObject = _wpn.wpnRotationXObject;
        }
    }
    
    /// <summary>
    /// Returns null without creating anything when the prefab is missing.
    /// </summary>
    public GE_BaseArmour setArmourFromPrefab(Transform inArmourPrefab) {
        if (inArmourPrefab == null) {
            Debug.LogError("setArmourFromPrefab > inArmourPrefab is null");
            return null;
        }
        
        GE_BaseArmour armour = (_parentSystem.createObjectFromPrefab(inArmourPrefab)) as GE_BaseArmour;
        setArmour(armour);
        return armour;
    }

    /// <summary>
    /// Armour is parented to the unit itself at zero offset and unit scale.
    /// </summary>
    public virtual void setArmour(GE_BaseArmour inArmour) {
        _armour = inArmour;
        _armour.armourOwner = this;
        _armour.transform.parent = transform;
        _armour.transform.localPosition = Vector3.zero;
        _armour.transform.localScale = Vector3.one;
    }

    public GE_BaseArmour getArmour() {
        return _armour;
    }
    /// <summary>
    /// The weapon's range, or 0 with no weapon. findAggressionTarget squares it.
    /// </summary>
    public float attackRadius {
        get {
            if (_wpn != null) {
                return _wpn.range;
            }
            return 0;
        }
    }

    void OnDrawGizmos() {

    }
    /// <summary>
    /// Sets both the maximum and the current health.
    /// </summary>
    public void setUnitHealth(int val) {
        healthBase = val;
        _health = val;
    }

    /// <summary>
    /// Writes current health without clamping it to healthBase.
    /// </summary>
    public void setCurrentHealth(int val) {
        _health = val;

    }

    public float getHealth() {
        return _health;
    }

    /// <summary>
    /// Current health as a fraction of the maximum. healthBase must not be zero. For example, 25 of
    /// 100 gives 0.25, and getDamageP gives 0.75.
    /// </summary>
    public float getHealthP() {
        return _health / healthBase;
    }

    public float getDamageP() {
        return 1.0f - (_health / healthBase);
    }

    public void setCurrentTurnRotation(Quaternion inQ) {
        _currentTurnRotation = inQ;
    }

    public Quaternion getCurrentTurnRotation() {
        return _currentTurnRotation;
    }

    public void setCurrentWeaponRotation(Quaternion inQ) {
        _currentWeaponRotation = inQ;
    }

    /// <summary>
    /// p is a fraction of the maximum. Negative health is first raised to 0, and the result is
    /// capped. With healthBase 200, health 150 and p 0.5, health reaches 250 and is capped to 200.
    /// </summary>
    public virtual void heal(float p) {
        if (_health < 0) {
            _health = 0;
        }
        _health += p * healthBase;
        if (_health > healthBase) {
            _health = healthBase;
        }
    }

    public void setAggressionTargetNull() {
        _aggressionTarget = null;
    }

    public void setAggressionTarget(GE_BaseUnit inAggressionTarget) {
        _aggressionTarget = inAggressionTarget;
    }

    /// <summary>
    /// Does nothing once dead. For a unit that cannot die, it heals and returns. Otherwise each
    /// affector, newest keys first, gets a death event before _isDead is set, and Update then
    /// destructs the unit at the end of the frame.
    /// </summary>
    public virtual void killUnit(GE_BaseUnit inKilledBy = null) {

        if (_isDead == true) {
            return;
        }

        if (!canDie) {
            //invincible units heal from damage
            heal(healSpeed);
            return;
        }

        if (_hasAffectors == true) {
            for (i = _unitAffectorKeys.Count - 1; i >= 0; i--) {
                if (_unitAffectors.ContainsKey(_unitAffectorKeys[i]) == true) {
                    _unitAffectors[_unitAffectorKeys[i]].interceptEvent(GE_BaseUnitAffector.ENUM_AffectorEventType.death);
                }
                else {
                    Debug.LogWarning("unit affector keys out of sync with dictionary > _unitAffectorKeys[i]: " + _unitAffectorKeys[i]);
                }
            }
        }
        _isDead = true;
    }

    /// <summary>
    /// These checks test for the affector names "slow", "hci basicShield" and "cripple".
    /// </summary>
    public bool hasSlowEffect() {
        if (_unitAffectors.ContainsKey("slow") == true) {
            return true;
        }
        return false;
    }

    public bool hasShield() {
        if (_unitAffectors.ContainsKey("hci basicShield") == true) {
            return true;
        }
        return false;
    }

    public bool hasCrippleEffect() {
        if (_unitAffectors.ContainsKey("cripple") == true) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds a slow affector with the given multiplier and lifespan. Through addAffector it
    /// replaces any slow already present.
    /// </summary>
    public virtual void applySlow(float multiplyer, float duration) {

        GE_UnitAffector_Slow tmp = new GE_UnitAffector_Slow();
        tmp.slowAmount = multiplyer;
        tmp.effectLifespan = duration;
        addAffector(tmp);
    }

    public void ruin(float duration, float crippleAmount) {
        GE_UnitAffector_Ruin tmp = new GE_UnitAffector_Ruin();
        tmp.effectLifespan = duration;
        tmp.crippleAmount = crippleAmount;
        addAffector(tmp);
    }

    public void cripple(float duration, float crippleAmount) {
        GE_UnitAffector_Cripple cripple = new GE_UnitAffector_Cripple();
        cripple.effectLifespan = duration;
        cripple.crippleAmount = crippleAmount;
        addAffector(cripple);
    }

    /// <summary>
    /// Rebuilds the near list now instead of waiting for the next 5-unit refresh.
    /// </summary>
    public void hack(float duration) {
        GE_UnitAffector_Hacked hack = new GE_UnitAffector_Hacked();
        hack.effectLifespan = duration;
        addAffector(hack);

        updateNearTargets();
    }

    /// <summary>
    /// Does nothing while already invisible, so a second call does not extend the timer. The
    /// stealth material takes over every linked renderer at once and blocks the hit flash.
    /// </summary>
    public void goInvisible(float inDuration) {
        if(_isInvisible) {
            return;
        }
        _invisibleTimer = inDuration;
        _isInvisible = true;
        _baseMaterialOverride = OTTTDAssets.instance.mat_stealth;
        updateMaterials(false);
        //aggression target nulled on proximity in base class
    }

    /// <summary>
    /// Clears the override, restoring base materials. This also drops any override given to
    /// findAndLinkHitStateMaterials.
    /// </summary>
    public void endInvisible() {
        _isInvisible = false;
        _baseMaterialOverride = null;
        updateMaterials(false);
    }

    public void disrupt() {
        // A short 0.1 slow for 0.5 is applied only when no slow exists, so a stronger or longer
        // one is kept.
        if (!hasSlowEffect()) {
            applySlow(0.10f, 0.5f);
        }

        // Drops the current target only when it is a hero or a tower.
        if (_aggressionTarget != null) {
            if (_aggressionTarget is GE_BaseHero) {
                _aggressionTarget = null;
            }
            if (_aggressionTarget is GE_BaseTower) {
                _aggressionTarget = null;
            }
        }
    }

    /// <summary>
    /// Affectors change the amount in reverse key order, each taking the previous result. The
    /// per-type multiplier applies next, and other damage types are left unscaled. For example, 50
    /// physical damage cut to 25 by an affector, with phys_dmg_multiplyer 2, removes 50 health.
    /// </summary>
    public virtual void dealDamage(float dmg, GE_GameConst.dmgType dType, GE_BaseUnit inSourceUnit) {
        if (_isDead == true) {
            return;
        }

        if (_hasAffectors == true) {
            for (i = _unitAffectorKeys.Count - 1; i >= 0; i--) {
                if (_unitAffectors.ContainsKey(_unitAffectorKeys[i]) == true) {
                    GE_BaseUnitAffector tmpAffector = _unitAffectors[_unitAffectorKeys[i]];
                    dmg = tmpAffector.interceptDMG(dmg, dType, inSourceUnit);
                }
                else {
                    // A key with no dictionary entry is dropped from the snapshot.
                    _unitAffectorKeys.Remove(_unitAffectorKeys[i]);
                    Debug.LogWarning("affector keys out of sync with dictionary");
                }
            }
        }

        switch (dType) {
            case GE_GameConst.dmgType.physical:
                dmg *= phys_dmg_multiplyer;
                break;
            case GE_GameConst.dmgType.energy:
                dmg *= energy_dmg_multiplyer;
                break;
            case GE_GameConst.dmgType.fire:
                dmg *= fire_dmg_multiplyer;
                break;

        }


        // Reset on every hit, so repeated hits extend the flash.
        dmgDisplay = 2.0f;

        // Materials are swapped only when the flash starts. Update swaps them back when dmgDisplay
        // runs out.
        if (_isCurrentlyUsingHitStateMaterials == false && _hasHitStateMaterials == true) {
            if (_isCurrentlyUsingHitStateMaterials == false && _hasHitStateMaterials == true) {
                updateMaterials(true);
                _isCurrentlyUsingHitStateMaterials = true;
            }
        }

        _health -= dmg;

        // Health never goes below 0, and reaching 0 hands off to killUnit.
        if (_health <= 0) {
            _health = 0;
            killUnit(inSourceUnit);
        }
    }

    /// <summary>
    /// Casts only against the "solidColliders" and "cantWalk" layers, each bit set by XOR. With a
    /// nonzero angleOffset, the direction is the point-to-point XZ angle plus the offset, but the
    /// ray still has the full point-to-point length. Returns true when the path is blocked.
    /// </summary>
    public bool rayCastAgainstMovementBlocksFromPointToPoint(Vector3 fromLocation, Vector3 toLocation, out RaycastHit rcHit, float angleOffset = 0) {
        int layerMask = 0;
        layerMask ^= 1 << (LayerMask.NameToLayer("solidColliders"));

        layerMask ^= 1 << (LayerMask.NameToLayer("cantWalk"));
        Vector3 blockRayDiff;
        if (angleOffset == 0) {
            blockRayDiff = toLocation - fromLocation;
        }
        else {
            float angleBetween = MathLib.getXZVec3DiffRadians(fromLocation, toLocation) + angleOffset;
            blockRayDiff = (MathLib.radiansToXZVector3(angleBetween,1));
        }
        if (Physics.Raycast(fromLocation, blockRayDiff, out rcHit, (toLocation - fromLocation).magnitude, layerMask))  {
            return true;
        }
        return false;
    }

    //virtual
    protected virtual void setBaseDisplay() {
        // Turns the transform at most 5 degrees per call toward the body rotation. This limit is
        // per frame, not scaled by time.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, _currentTurnRotation, 5.0f);
    }

    /// <summary>
    /// Display hooks left empty for subclasses. The bool says whether the weapon is discharging.
    /// </summary>
    protected virtual void setAttackDisplay(bool rewind) {

    }

    protected virtual void setIdleDisplay() {

    }

    protected virtual void setMovementDisplay() {

    }
    
    /// <summary>
    /// Fires at _aggressionTarget, which Update passes as inTarget. When canAttack fails, the
    /// weapon idles instead.
    /// </summary>
    protected virtual void attackTarget(GE_BaseUnit inTarget) {
        if (_wpn == null) {
            return;
        }
        if(_aggressionTarget == null) {
            return;
        }
        bool doSetAttackDisplay = false;
        if (canAttack() == true) {
            _backstabBonusCurrent = 0.0f;
            if (backstabDMGBonusMultipier > 0.0f) {
                // The dot product compares the attacker-to-target direction with the target's
                // facing. Directly behind gives 1 and the full backstab bonus, side-on gives 0,
                // and head-on is negative, which gives no bonus.
                Vector3 targetLook = (_aggressionTarget.transform.position - transform.position).normalized;
                Vector3 targetFacing = _aggressionTarget.getCurrentTurnRotation() * Vector3.forward; // the direction the other unit is facing                
                float direction = Vector3.Dot(targetLook, targetFacing);
                float backstabMultiplyer = 0.0f;
                if (direction > 0.0f) {
                    backstabMultiplyer = direction / 1.0f;

                    if (backstabMultiplyer > 1.0f) {
                        backstabMultiplyer = 0.0f;
                    }
                }

                _backstabBonusCurrent = backstabDMGBonusMultipier * backstabMultiplyer;
            }
            // Augments are set just before fire, so the shot carries this frame's bonuses.
            _wpn.setDMGBonusMultiplierBase(arbitraryDynamicDMGBonusMultipier + _backstabBonusCurrent);
            _wpn.addDMGBonusMultiplierByAggressionTarget(_aggressionTarget, _aggressionTargetProximity);
            _wpn.addBonusDMG(additionalDamage);
            _wpn.criticlChanceBonus = criticalChanceBonus;
            _wpn.fire(_aggressionTarget);
            // Attack display plays only while the weapon reports discharging.
            if (_wpn.discharging == true) {
                doSetAttackDisplay = true;
            }
        }
        else {
            _wpn.idle();
        }

        if (doSetAttackDisplay == true) {
            setAttackDisplay(true);
        }
        else {
            setAttackDisplay(false);
        }
    }
    /// <summary>
    /// Empty here. Without an override, only setTotalTargetsOverride fills the total list.
    /// </summary>
    protected virtual void updateTotalTargets() {
    }

    public void setTotalTargetsOverride(List<GE_BaseUnit> inTotalTargetsOverride) {
        // Copies the given list, so later changes to the caller's list do not reach the unit.
        _totalTargetUnitsArray.Clear();
        _totalTargetUnitsArray.AddRange(inTotalTargetsOverride);
    }

    public void forceNearTargetsRefresh() {
        updateNearTargets();
    }

    /// <summary>
    /// Keeps non-null candidates of a type this unit can hit that lie within the weapon's squared
    /// range plus 40000 plus the target's modifier. Range 300 gives 90000 + 40000 = 130000, about
    /// 360.6 units. Without a weapon the list stays empty.
    /// </summary>
    protected virtual void updateNearTargets() {
        updateTotalTargets();

        _nearbyTargetUnitsArray.Clear();

        for (i = 0; i < _totalTargetUnitsArray.Count; i++) {

            if (_totalTargetUnitsArray[i] == null) {
                continue;
            }

            if (_totalTargetUnitsArray[i].airBourne == true && canHitAirUnits == false) {
                continue;
            }
            if (_totalTargetUnitsArray[i].airBourne == false && canHitGroundUnits == false) {
                continue;
            }

            float diff = (_totalTargetUnitsArray[i].groundPosition - groundPosition).sqrMagnitude;
            if(_wpn != null) {
                if (diff < _wpn.sqrRange + 40000 + _totalTargetUnitsArray[i].targettableSqrRangeExtendModifier) {
                    _nearbyTargetUnitsArray.Add(_totalTargetUnitsArray[i]);
                }
            }
        }
    }

    protected virtual void sortNearbyTargetsList() {
        // Sorts ascending and then reverses, giving descending order, so the highest metric comes
        // first.
        _nearbyTargetUnitsArray.Sort(delegate(GE_BaseUnit e1, GE_BaseUnit e2) { return e1.genericSortingMetric.CompareTo(e2.genericSortingMetric); });
        _nearbyTargetUnitsArray.Reverse();
    }

    public bool isTargeting(GE_BaseUnit inUnit) {
        return (_aggressionTarget == inUnit);
    }

    /// <summary>
    /// Update calls this only when there is no target. It picks the nearest near-list unit within
    /// attackRadius² plus the modifier that passes validation. With the sorted flag, the first such
    /// unit wins because compD starts at MaxValue.
    /// </summary>
    protected virtual void findAggressionTarget() {

        if (_pickFirstAggressionTargetInSortedList && _nearbyTargetUnitsArray.Count > 0) {
            sortNearbyTargetsList();
        }

        float compD = float.MaxValue; // comparison distance
        for (i = 0; i < _nearbyTargetUnitsArray.Count; i++) {
            if (_nearbyTargetUnitsArray[i] == null) {
                continue;
            }

            float distanceFromTarget = (_nearbyTargetUnitsArray[i].groundPosition - groundPosition).sqrMagnitude;
            float extendModifier = _nearbyTargetUnitsArray[i].targettableSqrRangeExtendModifier;
            // A negative modifier is ignored against a unit already targeting this one. With
            // attackRadius 100 and modifier -2000, the limit is 8000, about 89.4 units, but it is
            // back to 100 against such a unit.
            if (extendModifier < 0 && _nearbyTargetUnitsArray[i].isTargeting(this)) {
                extendModifier = 0;
            }
            if (distanceFromTarget < attackRadius * attackRadius + extendModifier) {
                if(doLog) {
                    Debug.Log ("target is within attack radius");
                }
                if (distanceFromTarget < compD) {
                if(doLog) {
                        Debug.Log ("target beats compD");
                    }
                    if (validateAggressionTarget(_nearbyTargetUnitsArray[i])) {
                        if(doLog) {
                            Debug.Log ("target is valid");
                        }
                        compD = distanceFromTarget;
                        _aggressionTarget = _nearbyTargetUnitsArray[i];
                        if (_pickFirstAggressionTargetInSortedList) {
                            break;
                        }
                    }
                }
            }
        }

        // With a homing weapon and no target in range, the first marked unit in the total list is
        // taken whatever its distance.
        if(_aggressionTarget == null && _hasHomingWeapon) {
            for( i = 0; i < _totalTargetUnitsArray.Count; i++ ) {
                if(_totalTargetUnitsArray[i].isMarked) {
                    _aggressionTarget = _totalTargetUnitsArray[i];
                    break;
                }
            }
        }


    }

    protected virtual bool validateAggressionTarget(GE_BaseUnit inTarget) {

        if (lineOfSightRestricted) {
            // Forces an immediate raycast instead of waiting for the throttle.
            return inTarget.isValidAggressionTarget() && doLOSRayCastOnTarget(inTarget, true);
        }
        return inTarget.isValidAggressionTarget();
    }

    protected virtual void doMovement() {
        // Only the target's y is zeroed, so a unit above the ground plane counts its own height in
        // the distance below.
        _targetPosition.y = 0;

        if (_shadow && restrictMainRotationToYAxis == false) {
            _shadow.transform.position = transform.position + new Vector3(0, 0.1f, 0);
        }

        _sqrDistToTargetPosition = (_targetPosition - transform.position).sqrMagnitude;

        if (_sqrDistToTargetPosition > _targetLocationThreshhold) {
            Vector3 nextLocation;
            float movementMultiplier = 1;

            if (canOnlyMoveForwards && dampenMovementByTurnDiff) {
                // Slows forward movement while turning. A turn difference of 0 gives 1, 22.5
                // degrees gives 0.5, and any value from 42.75 degrees upward gives the 0.05 floor.
                movementMultiplier *= 1.0f - (_turnDiffAngle / 45.0f);
                if (movementMultiplier < 0.05f) {
                    movementMultiplier = 0.05f;
                }
                if (movementMultiplier > 1.0f) {
                    movementMultiplier = 1.0f;
                }
            }

            if (_movementEaseThreshhold > 0) {
                if (_sqrDistToTargetPosition < _movementEaseThreshhold * _movementEaseThreshhold) {
                    // With a threshold of 100 and the unit 50 away, the multiplier becomes 2500 /
                    // 10000 = 0.25.
                    movementMultiplier *= _sqrDistToTargetPosition / (_movementEaseThreshhold * _movementEaseThreshhold);

                    if (movementMultiplier < 0.05f) {
                        movementMultiplier = 0.05f;
                    }
                    if (movementMultiplier > 1.0f) {
                        movementMultiplier = 1.0f;
                    }
                }
            }

            // Speed eases toward its goal rather than jumping to it.
            moveSpeed += (((moveSpeedBase * moveSpeedMultiplyer) - moveSpeed) * MGTime.delta20);
            _isAtTargetPosition = false;
            if (canOnlyMoveForwards) {
                nextLocation = (_currentTurnRotation * Vector3.forward) * moveSpeed * movementMultiplier;
            }
            else {
                nextLocation = ((targetPosition - transform.position).normalized) * moveSpeed * movementMultiplier;
            }

            // The movement vector is smoothed toward the new step with y dropped, then applied
            // scaled by MGTime.deltaP.
            _currentMovementVector += (new Vector3(nextLocation.x, 0, nextLocation.z) - _currentMovementVector) * MGTime.delta10;
            transform.position += _currentMovementVector * MGTime.deltaP;

            setMovementDisplay();
            if (hasIndependantlyRotatingWeapon == true) {
                // The weapon follows the body while moving, unless it has a target and is allowed
                // to shoot on the move.
                if (_aggressionTarget == null || canMoveAndShoot == false) {
                    conformAimToTurn();
                }
            }
        }
        else {
            // Inside the threshold, speed eases to 0 and idle display plays only when not
            // attacking.
            moveSpeed += ((0 - moveSpeed) * MGTime.delta20);
            if (_attackingTarget == false) {
                setIdleDisplay();
            }
            _isAtTargetPosition = true;
        }
    }

    protected virtual void conformAimToTurn() {
        _currentWeaponRotation = Quaternion.Slerp(_currentWeaponRotation, _currentTurnRotation, aimSpeed * MGTime.deltaP);
    }

    /// <summary>
    /// Gives false for a null target, a missing weapon or a blocked ray, and true for airborne
    /// targets. It casts at most once per delay and returns true between casts. forceTimer makes
    /// both timers due so the check runs now.
    /// </summary>
    protected virtual bool doLOSRayCastOnTarget(GE_BaseUnit targetUnit, bool forceTimer = false, GameObject customSourceObject = null) {

        if (targetUnit == null) {
            return false;
        }

        if (_wpn == null) {
            Debug.LogError("doLOSRayCastOnTarget() > no weapon! this: " + unitName + " health: " + getHealthP() + " isDead: " + isDead);
            return false;
        }

        if (targetUnit.airBourne == true) {
            //can't block line of fire
            return true;
        }

        if (forceTimer == true) {
            _lastEnemyLOSRaycastTimer = _lastEnemyLOSRaycastDelay;
            _lastEnemyMagCheckTimer = _lastEnemyMagCheckDelay;
        }

        if (_lastEnemyLOSRaycastTimer >= _lastEnemyLOSRaycastDelay) {

            _lastEnemyLOSRaycastTimer = 0;

            Vector3 raycastToTarget = targetUnit.hitLoc.transform.position - _wpn.barrelExitPosition;

            // The distance is re-measured every 2 or when the target changes, and reused as the
            // ray length.
            if (_lastEnemyMagCheckTimer >= _lastEnemyMagCheckDelay || _LOSCheckLastTarget != targetUnit) {
                _lastEnemyMagCheckTimer = 0;
                _LOSCheckLastTarget = targetUnit;
                _LOSCheckTargetMag = Vector3.Distance(_wpn.barrelExitPosition, targetUnit.hitLoc.transform.position);

            }


            if (_LOSCheckTargetMag <= 0) {
                return false;
            }
            Vector3 rayVecSource = _wpn.barrelExitPosition + LOSRaySourceOffset;
            if (customSourceObject != null) {
                rayVecSource = customSourceObject.transform.position;
            }
            // The direction always runs from the barrel exit to the target, even when
            // customSourceObject moves the start of the ray.
            Ray aimRay = new Ray(rayVecSource, raycastToTarget);
            RaycastHit rch;
            int layerMask = 0;
            // Only "solidColliders" blocks sight. Other units do not block it.
            layerMask = 1 << LayerMask.NameToLayer("solidColliders"); //abs sentries get knocked back thru the wall, this won't effect projectiles

            if (Physics.Raycast(aimRay, out rch, _LOSCheckTargetMag, layerMask)) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Needs _wpn to be set, which attackTarget ensures. An invalid, dead, out-of-range or unseen
    /// target is dropped. A bad angle only returns false, so the unit keeps turning toward the
    /// target.
    /// </summary>
    protected virtual bool canAttack() {
        if (_aggressionTarget == null) {
            return false;
        }

        if (_aggressionTarget.isValidAggressionTarget() == false) {
            _aggressionTarget = null;
            return false;
        }

        if (_aggressionTarget.getHealth() <= 0.0f) {
            _aggressionTarget = null;
            return false;
        }

        if (canFireAtAnyAngle == false) {
            if (hasIndependantlyRotatingWeapon == true && _aimDiffAngle > attackAngleTolerance) {
                //then the weapon is independantly positioned and requires that the agl diff between the wpn and the target be within tolerance
                return false;
            }
            if (hasIndependantlyRotatingWeapon == false && _turnDiffAngle > attackAngleTolerance) {
                // or otherwise it's main body must be within the attackAngleFolerance
                return false;
            }
        }

        _aggressionTargetProximity = (groundPosition - _aggressionTarget.groundPosition).sqrMagnitude;
        float extendModifier = 0;
        extendModifier = _aggressionTarget.targettableSqrRangeExtendModifier;
        if (extendModifier < 0 && _aggressionTarget.isTargeting(this)) {
            extendModifier = 0;
        }
        // A homing weapon keeps a marked target even beyond range.
        if (_hasHomingWeapon) {
            if (!doHomingWeaponSubCheck() && _aggressionTargetProximity > _wpn.sqrRange + extendModifier) {
                _aggressionTarget = null;
                return false;
            }
        }
        else if (_aggressionTargetProximity > _wpn.sqrRange + extendModifier) {
            _aggressionTarget = null;
            return false;
        }


        // Runs every frame, but the throttle limits the raycast to once per delay.
        if (lineOfSightRestricted && _aggressionTarget.airBourne == false && !doLOSRayCastOnTarget(_aggressionTarget)) {
            _aggressionTarget = null;
            return false;
        }

        return true;

    }

    protected virtual bool doHomingWeaponSubCheck() {
        // True when the current target is marked. canAttack then skips the range limit.
        if(_aggressionTarget.isMarked) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unity renderer callbacks. camVis tracks whether any camera sees the unit.
    /// </summary>
    void OnBecameVisible() {
        camVis = true;
    }

    void OnBecameInvisible() {
        camVis = false;
    }

    protected virtual void updateShadowPosition() {
        // The shadow stays at height 0.1 under the unit. Without the Y restriction it takes only
        // the yaw plus 90 degrees.
        _shadow.transform.position = new Vector3(transform.position.x, 0.1f, transform.position.z);
        if (restrictMainRotationToYAxis) {
            _shadow.transform.localRotation = transform.localRotation;
        }
        else {
            _shadow.transform.localRotation = Quaternion.Euler(new Vector3(0, transform.localRotation.eulerAngles.y + 90, 0));
        }
    }

    /// <summary>
    /// The override wins over hit state, and the hit material over the base material. Assignment
    /// goes through Renderer.material, not sharedMaterial.
    /// </summary>
    protected void updateMaterials(bool inHit) {
        i = 0;
        if (_baseMaterialOverride != null) {
            while (i < _dmgNodes.Count) {
                _dmgNodes[i].mr.material = _baseMaterialOverride;
                i++;
            }
            i = 0;
            while (i < _skinnedDmgNodes.Count) {
                _skinnedDmgNodes[i].smr.material = _baseMaterialOverride;
                i++;
            }
        }
        else if (inHit) {
            while (i < _dmgNodes.Count) {
                _dmgNodes[i].mr.material = _dmgNodes[i].mat_hit;
                i++;
            }
            i = 0;
            while (i < _skinnedDmgNodes.Count) {
                _skinnedDmgNodes[i].smr.material = _skinnedDmgNodes[i].mat_hit;
                i++;
            }
        }
        else {
            while (i < _dmgNodes.Count) {
                _dmgNodes[i].mr.material = _dmgNodes[i].mat_base;
                i++;
            }
            i = 0;
            while (i < _skinnedDmgNodes.Count) {
                _skinnedDmgNodes[i].smr.material = _skinnedDmgNodes[i].mat_base;
                i++;
            }
        }
    }

    /// <summary>
    /// Builds the bar only once: a full fill plus an empty under-bar parented to it, laid flat by
    /// the 90 degree x rotation.
    /// </summary>
    protected virtual void createHealthBar() {
        if (_healthBar != null) {
            return;
        }
        _healthBar = _parentSystem.createCustomSprite<UIO_FilledSprite>("gUnitHealthBar");
        _healthBar.Fill(UIO_FilledSprite.FillType.Horizontal, 1.0f, false);
        _healthBarUnder = _parentSystem.createCustomSprite<UIO_FilledSprite>("gUnitHealthBarEmpty");
        _healthBarUnder.Fill(UIO_FilledSprite.FillType.Horizontal, 0.0f, false);
        _healthBarUnder.transform.parent = _healthBar.transform;
        _healthBarUnder.LPZ();
        _healthBar.transform.rotation = Quaternion.Euler(new Vector3(90.0f, 180, 0));
        _healthBarUpdateOverride = false;

    }

    protected virtual void updateHealthBar() {
        if (_healthBar == null) {
            return;
        }

        // Refills only when health changed. The under-bar shows the missing fraction.
        if (_healthBar.FillAmount != getHealthP()) {
            _healthBar.Fill(UIO_FilledSprite.FillType.Horizontal, getHealthP(), true);
            _healthBarUnder.Fill(UIO_FilledSprite.FillType.Horizontal, 1.0f - getHealthP(), false);
        }

        if (GE_GameMap.instance.mapZoom < 0.5f) {
            // Below zoom 0.5, the bar grows up to twice its size. Zoom 0.25 gives 1 + (1 - 0.5) =
            // 1.5 times.
            _healthBar.transform.localScale = Vector3.one * _healthBarScale * (1.0f + (1.0f - (GE_GameMap.instance.mapZoom / 0.5f)));

        }
        else {
            _healthBar.transform.localScale = Vector3.one * _healthBarScale;
        }
        _healthBar.transform.position = hitLoc.transform.position + _healthBarOffset;
    }

    protected bool _isInvisible = false;
    protected float _invisibleTimer = 0.0f;
    public List<GameObject> selfSourcedGibs_small;
    public List<GameObject> selfSourcedGibs_large;

    /// <summary>
    /// Each frame runs the steps below in a fixed order, because later steps read state the earlier
    /// ones wrote.
    /// </summary>
    public override void Update() { // update happens once per frame, when in a chain call the chain update after this to avoid cross-frame lag
        if (isInUI == true) {
            return;
        }
        // The throttle timers advance every frame, whether or not a check runs.
        _lastEnemyMagCheckTimer += MGTime.deltaTime;
        _lastEnemyLOSRaycastTimer += MGTime.deltaTime;


        groundPosition = new Vector3(transform.position.x, 0, transform.position.z);

        if (_isInvisible) {
            // Flickers the stealth material's alpha, a product of random values below 0.72.
            OTTTDAssets.instance.mat_stealth.SetColor("_Color", new Color(1, 1, 1, Random.value * 1 * (Random.value * 0.9f) * (Random.value * 0.8f)));

            _invisibleTimer -= MGTime.deltaTime;
            if (_invisibleTimer < 0) {
                endInvisible();
            }
        }

        //=== update shadow ==
        if (_shadow != null) {
            updateShadowPosition();
        }

        _nearTargetsUpdateTimer += MGTime.deltaTime;
        if (_nearTargetsUpdateTimer > _nearTargetsUpdateInterval) {
            _nearTargetsUpdateTimer = 0;
            updateNearTargets();
        }

        //=== seek target ===
        _seekTargetTimer += MGTime.deltaTime;
        // Seeking happens only without a target, so a target is kept until canAttack or disrupt
        // drops it.
        if (_seekTargetTimer > _seekTargetInterval && _aggressionTarget == null) {
            _seekTargetTimer = 0;
            findAggressionTarget();
        }

        //=== main rotation ==
        if (turnSpeed > 0.0f) { // turn speed of zero means this unit does not use a rotating main body
            // While moving, a forward-only unit or one without a target faces its destination.
            // Otherwise the body faces the target. The result is flattened to yaw for moving
            // units.
            if (_isAtTargetPosition == false && (canOnlyMoveForwards == true || _aggressionTarget == null)) {
                Quaternion destinationQuat;
                // Avoids LookRotation on a zero vector by keeping the current rotation.
                if (_targetPosition != transform.position) {
                    destinationQuat = Quaternion.LookRotation(_targetPosition - transform.position);
                }
                else {
                    destinationQuat = _currentTurnRotation;
                }
                _currentTurnRotation = Quaternion.Slerp(_currentTurnRotation, destinationQuat, turnSpeed * MGTime.deltaP);
                _currentTurnRotation = Quaternion.Euler(new Vector3(0, _currentTurnRotation.eulerAngles.y, 0));
                _turnDiffAngle = Quaternion.Angle(_currentTurnRotation, destinationQuat);
            }
            else if (_aggressionTarget != null) {
                if (_aggressionTarget.hitLoc == null) {
                    Debug.LogError("_aggressionTarget.hitLoc==null _aggressionTarget: " + _aggressionTarget);
                }
                Quaternion destinationQuat;
                if (restrictMainRotationToYAxis == true) {
                    destinationQuat = Quaternion.LookRotation(_aggressionTarget.transform.position - transform.position);
                }
                else {
                    destinationQuat = Quaternion.LookRotation(_aggressionTarget.hitLoc.transform.position - transform.position);
                }

                _currentTurnRotation = Quaternion.Slerp(_currentTurnRotation, destinationQuat, turnSpeed * MGTime.deltaP);

                if (restrictMainRotationToYAxis == true) {
                    _currentTurnRotation = Quaternion.Euler(new Vector3(0, _currentTurnRotation.eulerAngles.y, 0));
                }
                _turnDiffAngle = Quaternion.Angle(_currentTurnRotation, destinationQuat);
            }
        }
        //=== weapon rotation ==
        bool doWeaponRotation = true;
        // The weapon aims only with a target, an independent weapon and a weapon present, and only
        // when stopped unless it may shoot while moving.
        if (_aggressionTarget == null || hasIndependantlyRotatingWeapon == false || _wpn == null) {
            doWeaponRotation = false;
        }
        if (canMoveAndShoot == false && _isAtTargetPosition == false) {
            doWeaponRotation = false;
        }

        if (doWeaponRotation == true) {

            Quaternion destinationQuat;
            // Closer than nearAimThreshhold, the aim is taken from a point above the unit's base
            // at the target's height, not from the muzzle.
            if ((_aggressionTarget.hitLoc.transform.position - _wpn.aimFrom.transform.position).sqrMagnitude > nearAimThreshhold * nearAimThreshhold) {
                //then aim to the gun as usuall
                destinationQuat = Quaternion.LookRotation(_aggressionTarget.hitLoc.transform.position - _wpn.aimFrom.transform.position);
            }
            else {
                //then the target is too close, so the gun will try to aim to a ground position with the same y
                 destinationQuat = Quaternion.LookRotation(_aggressionTarget.hitLoc.transform.position - 
                    (transform.position + new Vector3(0,_aggressionTarget.hitLoc.transform.position.y,0)));
            }
            float stiffnessMultiplier = 1.0f;
            if (_wpn.recoilTurnStiffness > 0) {
                // Recoil lowers the aim speed. A stiffness value of 0.25 halves it, and 0.5 or
                // more stops aiming.
                stiffnessMultiplier = 1.0f - (_wpn.recoilTurnStiffnessCurrent / 0.5f);

                if (stiffnessMultiplier < 0) {
                    stiffnessMultiplier = 0;
                }
                if (stiffnessMultiplier > 1.0f) {
                    stiffnessMultiplier = 1.0f;
                }
            }
            _currentWeaponRotation = Quaternion.Slerp(_currentWeaponRotation, destinationQuat, aimSpeed * stiffnessMultiplier * MGTime.deltaP);
            _aimDiffAngle = Quaternion.Angle(_currentWeaponRotation, destinationQuat);
        }
        else {
            // Set to 90 so canAttack rejects an idle independent weapon under the default 10
            // degree tolerance.
            _aimDiffAngle = 90;
        }
        if (wpnRotationYObject != null) {
            // Yaw goes to the Y pivot while its other axes are kept. Pitch goes to the X pivot in
            // local space.
            wpnRotationYObject.transform.rotation = Quaternion.Euler(wpnRotationYObject.transform.rotation.eulerAngles.x, _currentWeaponRotation.eulerAngles.y, wpnRotationYObject.transform.rotation.eulerAngles.z);
        }
        if (wpnRotationXObject != null) {
            wpnRotationXObject.transform.localRotation = Quaternion.Euler(_currentWeaponRotation.eulerAngles.x, wpnRotationXObject.transform.localRotation.eulerAngles.y, 0);
        }


        //========== section:: health meter =========
        if (_healthBar == null) {
            // The bar is created lazily once health drops below the maximum or the override is
            // set.
            if (_health < healthBase || _healthBarUpdateOverride == true) {
                createHealthBar();
            }
        }
        else {
            updateHealthBar();
        }

        //========= section:: hash after effect of dealDamage ========
        if (_isCurrentlyUsingHitStateMaterials == true) {
            // Counts down from the 2 set by dealDamage, then restores base or override materials.
            dmgDisplay -= MGTime.deltaP;
            if (dmgDisplay < 0) {
                updateMaterials(false);
                _isCurrentlyUsingHitStateMaterials = false;
            }
        }

        //========================

        //========================
        setBaseDisplay();

        if (canMove == true) {
            doMovement();
        }

        arbitraryDynamicDMGBonusMultipier = 0;
        additionalDamage = 0;
        //========= do unit affectors ========== 
        if (_hasAffectors == true) {
            bool broke = false;
            for (i = _unitAffectorKeys.Count - 1; i >= 0; i--) {
                if (_unitAffectors.ContainsKey(_unitAffectorKeys[i]) == true) {
                    GE_BaseUnitAffector tmpAffector = _unitAffectors[_unitAffectorKeys[i]];
                    tmpAffector.updateAffector();
                    if (tmpAffector.effectLifespan < 0) {
                        tmpAffector.removeAffector();
                        _unitAffectors.Remove(_unitAffectorKeys[i]);
                        broke = true;
                        if (_unitAffectors.Count < 1) {
                            _hasAffectors = false;
                        }
                    }
                }
                else {
                    Debug.LogWarning("unit affector key " + _unitAffectorKeys[i] + " is no longer in the dictionary");
                }
            }
            if (broke) {
                _unitAffectorKeys.Clear();
                _unitAffectorKeys.AddRange(_unitAffectors.Keys);
            }
        }
        //=========== section:: do attack==========
        bool doAttack = false;
        // Attacks when stopped, or while moving if allowed. Otherwise the weapon idles.
        if (_aggressionTarget != null) {
            if (_isAtTargetPosition == true) {
                doAttack = true;
            }
            else if (canMoveAndShoot == true) {
                doAttack = true;
            }
        }

        if (doAttack == true) {
            _attackingTarget = true;
            attackTarget(_aggressionTarget);
        }
        else {
            _attackingTarget = false;
            if (_wpn != null) {
                _wpn.idle();
            }
        }



        //========================

        //============= (this is a misc place) adjust movement multiplyer ==========
        if (_moveSpeedMultiplyer != 1.0f) {
            _moveSpeedMultiplyerBuffer -= MGTime.deltaP;
            if (_moveSpeedMultiplyerBuffer < 0) {
                _moveSpeedMultiplyer += (1 - _moveSpeedMultiplyer) * MGTime.delta10;
                if (Mathf.Abs(_moveSpeedMultiplyer - 1) < 0.01f) {
                    _moveSpeedMultiplyer = 1;
                }
            }
        }

        // Death is acted on at the end of the frame, after this frame's attack.
        if (_isDead == true && _destructOnDeath == true) {
            destruct();
        }
    }

    /// <summary>
    /// Virtual offset of 200 straight up, for placing affector icons.
    /// </summary>
    public virtual Vector3 GetAffectorIconHeight() {
        return Vector3.up * 200;
    }
}
