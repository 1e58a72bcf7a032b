/*
 * Tracks a match's enemies, villains, heroes, towers, vehicles and headquarters, holds the map's
 * waypoint paths keyed by path ID, and turns touch or mouse input into selection, ability
 * targeting and move orders. Most spawn methods build a unit with createObjectFromPrefab, hand it
 * this manager through setUnitManager and add it to its list, while removeObject takes an object
 * out of every list again. addWaypoint has to build a path before spawnEnemyFromPrefab can use
 * that path ID, since enemies receive the path's stored waypoint list. handleDown records the unit
 * under the press and handleUp compares against it to choose between selecting and ordering.
 * Update re-sorts enemies on a timer and drains queued enemy notices in pairs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GE_SubSys_UnitManager : MGSubSystem
{
    /// <summary>
    /// Set by init, so instance returns the most recently initialised manager and null before any
    /// init.
    /// </summary>
    private static GE_SubSys_UnitManager _instance = null;

    /// <summary>
    /// Waypoint lists per path ID, filled by addWaypoint; enemies are handed the list itself, so
    /// later changes to a path reach enemies already walking it.
    /// </summary>
    private Dictionary<int, List<GE_PathWayPoint>> _mapPaths;

    /// <summary>
    /// Holds the first node added for each path, one entry per path ID.
    /// </summary>
    private List<GE_PathWayPoint> _entryPoints;
    /// <summary>
    /// Holds the latest node added for each path; addWaypoint overwrites that path's entry each
    /// time it gains a node.
    /// </summary>
    private List<GE_PathWayPoint> _pathEndPoints;
    private List<GE_BaseUnit> _enemies;
    private List<GE_BaseUnit> _villains;
    private List<GE_BaseUnit> _heroes;
    private List<GE_BaseUnit> _towers;
    private List<GE_BaseUnit> _hciVehicles;

    /// <summary>
    /// Set only by spawnHQ; the merged lists in killUnitByName and
    /// dealHeroCorpSplashDamageAtLocation skip it while null.
    /// </summary>
    private GE_HeroCorpHQ _hq;
    /// <summary>
    /// Enemy hit by the last release, or null; only handleUp sets it.
    /// </summary>
    private GE_BaseUnit _selectedEnemy;
    /// <summary>
    /// Read two strings at a time by Update, which joins each pair into one HUD line.
    /// </summary>
    private List<string> _enemyNotificationQueue = new List<string>();
    /// <summary>
    /// Path ID of the last enemy spawn; spawnEnemyFromPrefab overwrites it on every call.
    /// </summary>
    private int mapPath = 0;
	
	// selection
	private GE_BaseUnit _downUnit;
	/// <summary>
	/// Units currently flagged isSelected; selectUnit adds, deselectUnits clears, and move orders
	/// in handleUp go to every entry.
	/// </summary>
	private List<GE_BaseUnit> _selectedUnits;
	
	/// <summary>
	/// Ability waiting for a target; handleUp fires it at the next ground tap instead of moving
	/// units.
	/// </summary>
	private GE_BaseActiveAbility _preppedHeroAbility = null;
	
	// waypoint editor
	private int wpNodeIndex;
	
	// Stuff to update less because it is an expensive sequqnce
	private float _enemySortTimer = 0.0f;

    public GE_SubSys_UnitManager() : base()
    {
    }

    public override void init(MGCoreSystem inParentSystem)
    {
        _instance = this;
		
		// create containers
		_enemies = new List<GE_BaseUnit>();
        _villains = new List<GE_BaseUnit>();
		_heroes = new List<GE_BaseUnit>();
		_towers = new List<GE_BaseUnit>();
        _hciVehicles = new List<GE_BaseUnit>();
		_entryPoints = new List<GE_PathWayPoint>();
		_pathEndPoints = new List<GE_PathWayPoint>();
		_selectedUnits = new List<GE_BaseUnit>();
		
		// call super class
        base.init(inParentSystem);
		
		// A fresh dictionary on each init drops any paths registered before, just as the unit
		// lists above are replaced.
		_mapPaths = new Dictionary<int, List<GE_PathWayPoint>>();
    }

    #region HELPERS
    public static GE_SubSys_UnitManager instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Clears only the selection and the path dictionary; unit lists, entry and end points, the
    /// prepped ability and the node counter wpNodeIndex keep their contents.
    /// </summary>
    public override void reset()
    {
        _selectedUnits.Clear();
        _mapPaths.Clear();
    }

    public bool checkPathExists(int inPath)
    {
        return _mapPaths.ContainsKey(inPath);
    }

    /// <summary>
    /// Returns the stored list itself, so a caller that edits it changes the path for every enemy
    /// using it; an unknown ID logs an error and gives null.
    /// </summary>
    public List<GE_PathWayPoint> getWaypointsForPathID(int inPath)
    {
        if (_mapPaths.ContainsKey(inPath)) {
            return _mapPaths[inPath];
        }
        Debug.LogError("getWaypointsForPathID > no waypoints for path: " + inPath);
        return null;
    }
    /// <summary>
    /// Builds a new outer list on each call, but each element is the same waypoint list held in
    /// _mapPaths, in dictionary enumeration order.
    /// </summary>
    public List<List<GE_PathWayPoint>> getMapPaths()
    {
        List<List<GE_PathWayPoint>> retVal = new List<List<GE_PathWayPoint>>();
        foreach (KeyValuePair<int, List<GE_PathWayPoint>> kvp in _mapPaths)
        {
            retVal.Add(kvp.Value);
        }
        return retVal;
    }
    #endregion //helpers

    #region CHEATS
    /// <summary>
    /// Sends float.MaxValue physical damage with no source unit to each enemy and villain.
    /// </summary>
    public void killEnemies()
    {
        if (_enemies != null)
        {
            for (int t_x = 0; t_x < _enemies.Count; t_x++)
                _enemies[t_x].dealDamage(float.MaxValue, GE_GameConst.dmgType.physical, null);
        }
        if (_villains != null)
        {
            for (int t_x = 0; t_x < _villains.Count; t_x++)
                _villains[t_x].dealDamage(float.MaxValue, GE_GameConst.dmgType.physical, null);
        }
    }

    /// <summary>
    /// Hits every unit whose UnitName equals inName, so several units sharing a name all take the
    /// damage. Looping over a merged temporary list keeps the iteration valid even if dealDamage
    /// removes a unit from one of the manager's lists.
    /// </summary>
    public void killUnitByName(string inName)
    {
        List<GE_BaseUnit> units = new List<GE_BaseUnit>();

        units.AddRange(_enemies);
        units.AddRange(_villains);
        units.AddRange(_towers);
        units.AddRange(_heroes);
        if (_hq != null)
        {
            units.Add(_hq);
        }

        foreach (GE_BaseUnit unit in units)
        {
            Debug.Log("trying to kill unit named: " + inName);
            if (unit.UnitName == inName)
            {
                unit.dealDamage(float.MaxValue, GE_GameConst.dmgType.physical, null);
            }
        }
    }

    /// <summary>
    /// Multiplies each hero weapon's physical, energy and fire damage by 25; the change stays and
    /// compounds, so two calls give 625 times the base values.
    /// </summary>
    public void hellabaddass()
    {
        if (_heroes != null)
        {
            foreach(GE_BaseHero hero in _heroes)
            {
                if (hero.getWPN() != null)
                {
                    hero.getWPN().physicalDamage *= 25;
                    hero.getWPN().energyDamage *= 25;
                    hero.getWPN().fireDamage *= 25;
                }
            }
        }
    }
    #endregion //cheats

    // OBJECT MGMT
    #region OBJECT_MGMT
    public void removeObject(MGBaseObject obj)
    {
        // Each list is tested with an as-cast to its own type; a failed cast gives null, which
        // matches nothing unless a list holds null, so the object leaves just the lists it belongs
        // to and the selection.
        if (_enemies.Contains(obj as GE_BaseEnemy))
            _enemies.Remove(obj as GE_BaseEnemy);
        // Villains are spawned as GE_BaseHero, hence that cast here.
        if (_villains.Contains(obj as GE_BaseHero))
            _villains.Remove(obj as GE_BaseHero);

        if (_heroes.Contains(obj as GE_BaseHero))
        {
            GE_BaseHero hero = (obj as GE_BaseHero);
            _heroes.Remove(hero);
        }

        if (_towers.Contains(obj as GE_BaseTower))
            _towers.Remove(obj as GE_BaseTower);

        if (_hciVehicles.Contains(obj as GE_BaseHCIVehicle))
            _hciVehicles.Remove(obj as GE_BaseHCIVehicle);

        if (_selectedUnits.Contains(obj as GE_BaseUnit))
            _selectedUnits.Remove(obj as GE_BaseUnit);
    }

    #region OBJECT_GETTERS
    public List<GE_BaseUnit> getEnemies()
    {
        return _enemies;
    }

    public List<GE_BaseUnit> getVillains()
    {
        return _villains;
    }

    public List<GE_BaseUnit> getHeroes()
    {
        return _heroes;
    }

    public List<GE_BaseUnit> getTowers()
    {
        return _towers;
    }

    public List<GE_BaseUnit> getHCIVehicles()
    {
        return _hciVehicles;
    }

    public GE_HeroCorpHQ getHQ()
    {
        return _hq;
    }

	public GE_BaseActiveAbility getPreppedAbility() { 
		return _preppedHeroAbility; 
	}
	
	public void clearPreppedAbility() { 
		// With nothing prepped this only clears the field.
		if (_preppedHeroAbility != null) {
			_preppedHeroAbility.canclePrep();
            
		}
		_preppedHeroAbility = null;
	}
    #endregion //object_getters

    #region OBJECT_QUERY
	// Abilities
	public void prepAbility(GE_BaseActiveAbility ability) {
		// Works as a toggle: preparing the ability already prepped cancels it and leaves nothing
		// prepped. Any other pending ability is cancelled first, and the new one is kept only when
		// its prepEffect returns true.
		bool prepMatch = false;
		if (_preppedHeroAbility != null) {
			prepMatch = (_preppedHeroAbility == ability);
			_preppedHeroAbility.canclePrep();
			_preppedHeroAbility = null;
			
			if (prepMatch)
				return;
		}
		
		if (ability.prepEffect()) {
			_preppedHeroAbility = ability;
		} else if (_preppedHeroAbility != null) {
			_preppedHeroAbility = null;
		}
	}
	// End Abilities
    public GE_BaseUnit getClosestTowerToLocationWithMaxRadius(Vector3 inLocation, float inRadius, GE_BaseUnit inExcludedUnit = null)
    {
        // Compares squared distances against inRadius squared, avoiding square roots; a tower
        // exactly at the radius is excluded, and on a tie the earlier tower in _towers wins. Null,
        // excluded and inactive towers are skipped.
        float t_closestDist = float.MaxValue;
        GE_BaseUnit t_closestUnit = null;
        for (int t_x = 0; t_x < _towers.Count; t_x++)
        {
            GE_BaseUnit t_enemy = _towers[t_x];

            if (t_enemy != null)
            {
                if (t_enemy == inExcludedUnit)
                    continue;

                if (!t_enemy.gameObject.activeSelf)
                    continue;

                // Distance is taken from the tower position flattened to y 0 and moved 50 along z,
                // not from its transform position.
                Vector3 enemyPos = new Vector3(t_enemy.transform.position.x, 0.0f, t_enemy.transform.position.z + 50.0f);
                float t_distToUnit = (enemyPos - inLocation).sqrMagnitude;

                if (t_distToUnit < (inRadius * inRadius) && t_distToUnit < t_closestDist)
                {
                    t_closestDist = t_distToUnit;
                    t_closestUnit = t_enemy;
                }
            }
        }
        return t_closestUnit;
    }


    /// <summary>
    /// Merges heroes, towers and vehicles into a temporary list on each call; the headquarters is
    /// left out. Uses the same strict squared-radius test as the tower query but with no null or
    /// active check.
    /// </summary>
    public GE_BaseUnit getClosestHCAllyToLocationWithMaxRadius(Vector3 inLocation, float inRadius, GE_BaseUnit inExcludedUnit = null)
    {
        float t_closestDist = float.MaxValue;
        GE_BaseUnit t_closestUnit = null;
        List<GE_BaseUnit> t_allHCAllies = new List<GE_BaseUnit>();

        t_allHCAllies.AddRange(_heroes);
        t_allHCAllies.AddRange(_towers);
        t_allHCAllies.AddRange(_hciVehicles);

        for (int t_x = 0; t_x < t_allHCAllies.Count; t_x++)
        {

            GE_BaseUnit t_enemy = t_allHCAllies[t_x];

            if (t_enemy == inExcludedUnit)
                continue;

            float t_distToUnit = (t_enemy.transform.position - inLocation).sqrMagnitude;

            if (t_distToUnit < (inRadius * inRadius) && t_distToUnit < t_closestDist)
            {
                t_closestDist = t_distToUnit;
                t_closestUnit = t_enemy;
            }
        }
        return t_closestUnit;
    }

    /// <summary>
    /// Scans enemies, then villains, with one running best distance, so the result is the nearest
    /// unit of either list inside inRadius, or null.
    /// </summary>
    public GE_BaseUnit getClosestEnemyToLocationWithMaxRadius(Vector3 inLocation, float inRadius)
    {
        float t_closestDist = float.MaxValue;
        GE_BaseUnit t_closestUnit = null;

        for (int t_x = 0; t_x < _enemies.Count; t_x++)
        {
            GE_BaseUnit t_enemy = _enemies[t_x];
            float t_distToUnit = (t_enemy.transform.position - inLocation).sqrMagnitude;

            if (t_distToUnit < (inRadius * inRadius) && t_distToUnit < t_closestDist)
            {
                t_closestDist = t_distToUnit;
                t_closestUnit = t_enemy;
            }
        }

        for (int t_x = 0; t_x < _villains.Count; t_x++)
        {
            GE_BaseUnit t_enemy = _villains[t_x];
            float t_distToUnit = (t_enemy.transform.position - inLocation).sqrMagnitude;

            if (t_distToUnit < (inRadius * inRadius) && t_distToUnit < t_closestDist)
            {
                t_closestDist = t_distToUnit;
                t_closestUnit = t_enemy;
            }
        }

        return t_closestUnit;
    }
    #endregion //object_query

    #region OBJECT_SPAWNING

    /// <summary>
    /// Appends a node for inWP's path, creating the path on its first node. wpNodeIndex numbers
    /// nodes across all paths, so node IDs are unique per manager, not per path. Example: path 3
    /// gets node A then B; A becomes entry and end point, then B replaces A as end point.
    /// </summary>
    public void addWaypoint(GE_EditorWayPoint inWP)
    {
        List<GE_PathWayPoint> wpArray;
        bool newPathCreated = false;

        if (_mapPaths.ContainsKey(inWP.pathID)) {
            wpArray = _mapPaths[inWP.pathID];

        } else {
            // create a new path
            wpArray = new List<GE_PathWayPoint>();
            _mapPaths.Add(inWP.pathID, wpArray);

            newPathCreated = true;
        }

        GE_PathWayPoint newNode = new GE_PathWayPoint();
        newNode.nodePosition = inWP.transform.position;
        newNode.pathID = inWP.pathID;
        newNode.nodeID = wpNodeIndex;
        if (newPathCreated)
        {
            _entryPoints.Add(newNode);
            _pathEndPoints.Add(newNode);
        }
        wpNodeIndex++;
        wpArray.Add(newNode);

        // Points this path's end entry at the node just added, keeping end points on each path's
        // last node.
        for (int t_x = 0; t_x < _pathEndPoints.Count; t_x++)
        {
            if (_pathEndPoints[t_x].pathID == newNode.pathID)
                _pathEndPoints[t_x] = newNode;
        }
    }

    /// <summary>
    /// Creates the enemy, marks it discovered in GE_GameData and starts it at waypoint 0 of its
    /// path. Only a known path ID gets the enemy added to _enemies and returned; otherwise it logs
    /// and returns null.
    /// </summary>
    public GE_BaseEnemy spawnEnemyFromPrefab(Transform prefabID, int pathID)
    {
        GE_BaseEnemy enemy = createObjectFromPrefab(prefabID) as GE_BaseEnemy;

        if (!enemy)
            Debug.LogError("GE_SubSys_UnitManager > spawnEnemy - couldn't cast " + prefabID.name + " as GE_BaseEnemy");


        GE_GameData.setEnemyDiscovered(enemy);

        enemy.pathID = pathID;
        enemy.updateGibListFromPrefab();
        mapPath = pathID;

        if (_mapPaths.ContainsKey(mapPath))
        {
            // A path ID mapped to a null list falls back to path 0.
            if (_mapPaths[mapPath] == null)
            {
                Debug.LogError("bad path ID: " + mapPath);
                mapPath = 0;
            }

            // Assigns the shared list, not a copy.
            enemy.waypoints = _mapPaths[mapPath];
            enemy.jumptoWP(0);

			// Shadows are created for every performance setting except low; the same check guards
			// shadows for vehicles, heroes, villains and clones.
			if (GE_Main.currentPerformanceSetting != GE_Main.performanceSetting.low)
			{
				enemy.createShadow();
			}
            enemy.setUnitManager(this);

            _enemies.Add(enemy);

            return enemy;


        }
        else
        {
            Debug.Log("tried to spawn enemy on path: " + mapPath + " but that pathID doesn't exist on this map");

        }
        return null;
    }

    /// <summary>
    /// No position is set here, unlike spawnHCIVehicle.
    /// </summary>
    public GE_BaseTower spawnTowerFromPrefab(Transform prefabID)
    {
        GE_BaseTower tower = createObjectFromPrefab(prefabID) as GE_BaseTower;

        if (!tower)
            Debug.LogError("GE_SubSys_UnitManager > spawnTowerFromPrefab - couldn't cast " + prefabID.name + " as GE_BaseTower");

        tower.setUnitManager(this);
        _towers.Add(tower);
        return tower;

    }

    /// <summary>
    /// Places the vehicle at inLocation; a prefab that does not yield a GE_BaseHCIVehicle returns
    /// null and registers nothing.
    /// </summary>
    public GE_BaseHCIVehicle spawnHCIVehicle(Transform prefabID, Vector3 inLocation)
    {
        GE_BaseHCIVehicle vehicle = createObjectFromPrefab(prefabID) as GE_BaseHCIVehicle;

        if (!vehicle)
        {
            Debug.LogError("GE_SubSys_UnitManager > spawnTowerFromPrefab - couldn't cast " + prefabID.name + " as GE_BaseTower");
            return null;
        }

        vehicle.setUnitManager(this);
        vehicle.transform.position = inLocation;
        if (GE_Main.currentPerformanceSetting != GE_Main.performanceSetting.low)
        {
            vehicle.createShadow();
        }
        _hciVehicles.Add(vehicle);
        return vehicle;

    }
    /// <summary>
    /// Replaces any earlier headquarters reference, since only one is tracked.
    /// </summary>
    public GE_HeroCorpHQ spawnHQ(Transform prefabID) { 
        GE_HeroCorpHQ hq = createObjectFromPrefab(prefabID) as GE_HeroCorpHQ;
		
        if (!hq) {
            Debug.LogError("GE_SubSys_UnitManager > spawnHQ - couldn't cast " + prefabID.name + " as GE_HeroCorpHQ");
            return null;
        }
		
        hq.setUnitManager(this);
        _hq = hq;
        return hq;
    }

    /// <summary>
    /// Builds a scientist hero flagged as a clone with AI on, stretches its clone timer by
    /// durationModifier and takes its datafile from inHero. The clone is not added to _heroes here;
    /// GE_GameMap.initHeroBasics places it at inHero's position.
    /// </summary>
    public void createScientistCloneOf(GE_BaseHero inHero, bool hasCloneExpiry = true, float durationModifier = 1)
    {
        GE_BaseHero clone = createObjectFromPrefab(OTTTDAssets.instance.hero_scientist) as GE_BaseHero;

        clone.isClone = true;
        clone.doHeroAI = true;
        clone.augmentCloneTimer(durationModifier);
        clone.hasCloneExpiry = hasCloneExpiry;
        clone.runAIDecisionsNextFrame();

        // Moving the clone's collider to the enemySelection layer puts it in the layer
        // findEnemyByScreenPosition raycasts against.
        BoxCollider bc = clone.gameObject.GetComponentInChildren<BoxCollider>();
        if (bc != null)
        {
            bc.gameObject.layer = LayerMask.NameToLayer("enemySelection");
        }

        clone.UnitName = "clone";
        // The datafile is assigned before initEquipment runs, so equipment setup works from
        // inHero's data.
        clone.datafile = inHero.datafile;
        clone.initEquipment();
        GE_GameMap.instance.initHeroBasics(clone, inHero.transform.position);


        if (GE_Main.currentPerformanceSetting != GE_Main.performanceSetting.low)
        {
            clone.createShadow();
        }
    }
    public GE_BaseHero spawnHeroFromPrefab(Transform prefabID) {

        GE_BaseHero hero = createObjectFromPrefab(prefabID) as GE_BaseHero;

        if (!hero)
            Debug.LogError("GE_SubSys_UnitManager > spawnHeroFromPrefab - couldn't cast " + prefabID.name + " as GE_BaseHero");

		if (GE_Main.currentPerformanceSetting != GE_Main.performanceSetting.low)
		{
			hero.createShadow();
		}
        hero.setUnitManager(this);
		_heroes.Add(hero);

        return hero;
	}

    /// <summary>
    /// Heroes and villains share GE_BaseHero; only the list they join differs.
    /// </summary>
    public GE_BaseHero spawnVillainFromPrefab(Transform prefabID) { 

        GE_BaseHero hero = createObjectFromPrefab(prefabID) as GE_BaseHero;

        if (!hero)
            Debug.LogError("GE_SubSys_UnitManager > spawnVillainFromPrefab - couldn't cast " + prefabID.name + " as GE_BaseHero");

        if (GE_Main.currentPerformanceSetting!= GE_Main.performanceSetting.low)
        {
            hero.createShadow();
        }
        hero.setUnitManager(this);
        _villains.Add(hero);

        return hero;
	}
    #endregion //object_spawning
    #endregion //object_mgmt

    #region SELECTION
    /// <summary>
    /// Casts a ray down from 1000 units above inPosition over 10000 units against the ground, solid
    /// and no-walk layers. The point is valid only when the first hit is the object named
    /// groundCollider, so a solid or no-walk collider above the ground blocks it.
    /// </summary>
    public bool validateTargetMovePosition(Vector3 inPosition) {
        Ray t_ray = new Ray(inPosition + new Vector3(0, 1000.0f, 0), Vector3.down);
        RaycastHit t_rayHit;

        int t_layerMask = 0;
        // XOR on a zero mask sets each layer's bit, provided the three layers differ.
        t_layerMask ^= 1 << LayerMask.NameToLayer("groundPlane");
        t_layerMask ^= 1 << LayerMask.NameToLayer("solidColliders");
        t_layerMask ^= 1 << LayerMask.NameToLayer("cantWalk");
        if (Physics.Raycast(t_ray, out t_rayHit, 10000.0f, t_layerMask))
        {
            if (t_rayHit.collider.gameObject.name == "groundCollider")
                return true;
        }
        return false;
    }
    /// <summary>
    /// Raycasts from the map camera through the screen point on the unitSelection layer and reads
    /// GE_BaseUnit from the hit collider's direct parent only, so a selection collider must sit one
    /// level below its unit.
    /// </summary>
    public GE_BaseUnit findUnitAtScreenPosition(Vector3 inPosition)
    {
        Ray t_ray = GE_GameMap.instance.mapCamera.ScreenPointToRay(inPosition);
        RaycastHit t_rayHit;

        int t_layerMask = 1 << LayerMask.NameToLayer("unitSelection");

        GE_BaseUnit t_unit = null;

        if (Physics.Raycast(t_ray, out t_rayHit, 10000.0f, t_layerMask))
        {
            t_unit = t_rayHit.collider.transform.parent.gameObject.GetComponent<GE_BaseUnit>();

            if (t_unit != null)
                return t_unit;
        }
        return null;
    }
    /// <summary>
    /// Unlike findUnitAtScreenPosition, this searches up the hit collider's parent chain for a
    /// GE_BaseEnemy, passing this manager's gameObject as the second argument.
    /// </summary>
    public GE_BaseUnit findEnemyByScreenPosition(Vector3 inPosition)
    {
        Ray t_ray = GE_GameMap.instance.mapCamera.ScreenPointToRay(inPosition);
        RaycastHit t_rayHit;

        int t_layerMask = 1 << LayerMask.NameToLayer("enemySelection");

        GE_BaseUnit t_unit = null;

        if (Physics.Raycast(t_ray, out t_rayHit, 10000.0f, t_layerMask))
        {
            t_unit = MGTools.findComponentInParentHeirarchy<GE_BaseEnemy>(t_rayHit.collider.transform.gameObject, this.gameObject);

            if (t_unit != null)
                return t_unit;
        }
        return null;
    }

	/// <summary>
	/// Clears the selection first; each hero is then selected without moving the camera.
	/// </summary>
	public void selectAllHeroes() {
		deselectUnits();
	
		for (var t_x = 0; t_x < _heroes.Count; t_x++) {
			selectUnit(_heroes[t_x], false);
		}
	}

	public void selectHQ() {
		deselectUnits();
        selectUnit(_hq, false);
	}
	
	/// <summary>
	/// Adds without checking for an existing entry; the callers here clear the selection first.
	/// </summary>
	public void selectUnit(GE_BaseUnit inUnit, bool centerCamera) { 
		inUnit.isSelected = true;
		_selectedUnits.Add(inUnit);
		
		if (centerCamera)
			GE_GameMap.instance.targetCameraOnUnit(inUnit, 1.0f);

        GE_BaseHero hero = inUnit as GE_BaseHero;
        if (hero != null)
        {
            hero.triggerAwatingOrderSound();
        }
    }
    /// <summary>
    /// Resets each unit's isSelected flag before emptying the list, so no unit stays flagged.
    /// </summary>
    public void deselectUnits() { 
		
		for (int t_x = 0; t_x < _selectedUnits.Count; t_x++) {
			GE_BaseUnit t_unit = _selectedUnits[t_x];
			t_unit.isSelected = false;
		}
		_selectedUnits.Clear();		
	}
	public List<GE_BaseUnit> getSelectedUnits() { 
		return _selectedUnits;
	}
	public GE_BaseUnit getSelectedEnemy() { 
		return _selectedEnemy;
	}
	#endregion //selection

    #region INPUT
    public override bool handleDown(int tID, Vector3 tPosition)
    {
        // Remembered so handleUp can tell a press and release on the same unit from one that ended
        // elsewhere.
        _downUnit = findUnitAtScreenPosition(tPosition);

		return false;
	}
    public override bool handleMoved(Vector3 tVec, Vector3 tPosition)
    {
		return false;
	}

	private bool unitIsContainedInSelectedUnitsArray(GE_BaseUnit matchedUnit) { 
	
		for (int t_x = 0; t_x < _selectedUnits.Count; t_x++) {
		
			if (_selectedUnits[t_x] == matchedUnit)
				return true;
		}
		
		return false;	
	}

    /// <summary>
    /// Damages heroes, towers, vehicles and the headquarters inside outerRange, ignoring height.
    /// Falloff uses squared distance: one minus distance squared over range squared, then squared
    /// again. Example: range 10, unit 5 away gives 1 - 25/100 = 0.75, squared 0.5625, so about 56
    /// percent of each damage type. The two flags filter on airBourne.
    /// </summary>
    public void dealHeroCorpSplashDamageAtLocation(Vector3 inLocation, float dmgPhysical, float dmgEnergy, float dmgFire, float outerRange, GE_BaseUnit sourceUnit, bool affectGroundUnits, bool affectAirUnits)
    {
        List<GE_BaseUnit> t_allHCAllies = new List<GE_BaseUnit>();

        t_allHCAllies.AddRange(_heroes);
        t_allHCAllies.AddRange(_towers);
        t_allHCAllies.AddRange(_hciVehicles);
        if (_hq != null)
        {
            t_allHCAllies.Add(_hq);
        }

        for (int t_x = 0; t_x < t_allHCAllies.Count; t_x++)
        {

            if (t_allHCAllies[t_x] == null)
                continue;

            GE_BaseUnit t_destroyableHC = t_allHCAllies[t_x];

            if (!affectGroundUnits && !t_destroyableHC.airBourne)
                continue;

            if (!affectAirUnits && t_destroyableHC.airBourne)
                continue;

            // inLocation is a value copy, so matching y per unit only flattens this call's
            // distance check.
            inLocation.y = t_destroyableHC.transform.position.y;

            float unitDistanceFromExplosionCenter = (t_destroyableHC.transform.position - inLocation).sqrMagnitude;

            if (unitDistanceFromExplosionCenter < (outerRange * outerRange))
            {

                // Normalize unit distance from explosion center from 0 - 1.0f
                float t_lerpAmount = 1.0f - (unitDistanceFromExplosionCenter / (outerRange * outerRange));


                if (t_lerpAmount < 0)
                    return;

                if (t_lerpAmount > 1.0f)
                    t_lerpAmount = 1.0f;

                t_lerpAmount *= t_lerpAmount;

                if (dmgPhysical > 0)
                    t_destroyableHC.dealDamage(dmgPhysical * t_lerpAmount, GE_GameConst.dmgType.physical, sourceUnit);
                if (dmgEnergy > 0 && t_destroyableHC != null)
                    t_destroyableHC.dealDamage(dmgEnergy * t_lerpAmount, GE_GameConst.dmgType.energy, sourceUnit);
                if (dmgFire > 0 && t_destroyableHC != null)
                    t_destroyableHC.dealDamage(dmgFire * t_lerpAmount, GE_GameConst.dmgType.fire, sourceUnit);
            }
        }

    }
    /// <summary>
    /// Same range test as the allied version, but only _enemies are hit and the falloff moves
    /// halfway toward full. Example: range 10, enemy 5 away gives 0.75, then 0.75 + 0.25 * 0.5 =
    /// 0.875; an enemy at the very edge still takes about half.
    /// </summary>
    public void dealEnemySplashDamageAtLocation(Vector3 inLocation, float dmgPhysical, float dmgEnergy, float dmgFire, float outerRange, GE_BaseUnit sourceUnit, bool affectGroundUnits, bool affectAirUnits)
    {
        for (int t_x = 0; t_x < _enemies.Count; t_x++)
        {
            GE_BaseUnit t_enemy = _enemies[t_x];

            if (_enemies[t_x] == null)
                continue;

            if (!affectGroundUnits && !t_enemy.airBourne)
                continue;

            if (!affectAirUnits && t_enemy.airBourne)
                continue;

            inLocation.y = t_enemy.transform.position.y;

            float unitDistanceFromExplosionCenter = (t_enemy.transform.position - inLocation).sqrMagnitude;

            if (unitDistanceFromExplosionCenter < (outerRange * outerRange))
            {
                float t_lerpAmount = 1.0f - (unitDistanceFromExplosionCenter / (outerRange * outerRange));

                if (t_lerpAmount < 0)
                    return;

                if (t_lerpAmount > 1.0f)
                    t_lerpAmount = 1.0f;

                t_lerpAmount += ((1.0f - t_lerpAmount) * 0.5f);
                if (dmgPhysical > 0)
                    t_enemy.dealDamage(dmgPhysical * t_lerpAmount, GE_GameConst.dmgType.physical, sourceUnit);
                if (dmgEnergy > 0)
                    t_enemy.dealDamage(dmgEnergy * t_lerpAmount, GE_GameConst.dmgType.energy, sourceUnit);
                if (dmgFire > 0)
                    t_enemy.dealDamage(dmgFire * t_lerpAmount, GE_GameConst.dmgType.fire, sourceUnit);
            }
        }
    }
    /// <summary>
    /// Heals every hero except inIgnoreHero whose horizontal distance from inPosition is at most
    /// inRange, with height zeroed. Example: range 4, offset (3, 10, 3) gives 18 against 16, so no
    /// heal.
    /// </summary>
    public void healHeroesWithinRangeAtLocation(float inAmountP, Vector3 inPosition, float inRange, GE_BaseHero inIgnoreHero)
    {
        for (int t_x = 0; t_x < _heroes.Count; t_x++)
        {
            GE_BaseHero t_hero = _heroes[t_x] as GE_BaseHero;

            if (t_hero == inIgnoreHero)
                continue;

            Vector3 t_offset = t_hero.transform.position - inPosition;
            t_offset.y = 0.0f;
            if (t_offset.sqrMagnitude > (inRange * inRange))
                continue;

            t_hero.heal(inAmountP);
        }
    }

    /// <summary>
    /// Acts only on a release that is not a drag and hits the ground. A prepped ability fires at
    /// the world point and ends handling with true; otherwise the tap may select the unit pressed
    /// and released on, mark a tapped enemy and send selected units to the point.
    /// </summary>
    public override bool handleUp(int tID, Vector3 tPosition)
    {
        // Cleared on every release and set again only when this tap hits an enemy.
        _selectedEnemy = null;

        Vector3 t_worldPosition;        

        if (!_parentSystem.currentInterectionIsDrag && GE_GameMap.instance.getGroundCoordinateFromScreenInput(tPosition, out t_worldPosition))
        {
            // interacted with the game world
            bool t_deslectUnits = true;
			
			if (_preppedHeroAbility != null) {
                _preppedHeroAbility.executeActiveEffect(t_worldPosition, tPosition);
				_preppedHeroAbility = null;
				t_deslectUnits = false;
				
				return true;
			}			
			
            GE_BaseUnit t_hitUnit = findUnitAtScreenPosition(tPosition);

            // make sure to deselect if nothing was hit
            if (t_hitUnit != null)
            {
                // Tapping a unit that is not already selected suppresses the move order below.
                if (!unitIsContainedInSelectedUnitsArray(t_hitUnit)) {
                    t_deslectUnits = false;
                }

                // first check for unit selection
                if (_downUnit == t_hitUnit)
                {
                    // Press and release landed on the same unit, so the selection becomes that
                    // unit alone and the camera centres on it.
                    deselectUnits();
                    selectUnit(t_hitUnit, true);                  
                }
            }
            else if (_selectedUnits.Count == 1 && !(_selectedUnits[0] is GE_BaseHero)) {
				// Tapping empty ground drops a lone selected non-hero, while selected heroes stay
				// selected and take the move order.
				deselectUnits();
			}

            GE_BaseUnit t_hitEnemy = findEnemyByScreenPosition(tPosition);
            if (t_hitEnemy != null)
            {
                _selectedEnemy = t_hitEnemy;

                if (UI_Screen_Gameplay.instance != null)
                {
                    UI_Screen_Gameplay.instance.clearMSGTimers();
                }
            }

            // An invalid point is passed to showInvalidPosition and blocks the move order, but the
            // selection changes above still apply.
            bool t_validateLocationResult = validateTargetMovePosition(t_worldPosition);

            if (!t_validateLocationResult)
            {
                UI_Screen_Gameplay.instance.showInvalidPosition(t_worldPosition);
            }

            if (_selectedUnits.Count > 0 && t_deslectUnits && t_validateLocationResult && _parentSystem.currentInterectionIsDrag == false)
            {
                // set target positions
                float t_unitIndex = 0.0f;
                // With several units, each gets an offset from the tapped point: angle step
                // MathLib.R360 divided by the count times its index, converted by
                // MathLib.radiansToVector with 38 and written into x and z. A single unit goes to
                // the point itself, and null entries are skipped without taking an index.
                for (int t_x = 0; t_x < _selectedUnits.Count; t_x++)
                {
                    GE_BaseUnit t_unit = _selectedUnits[t_x];

                    if (t_unit == null)
                        continue;

                    Vector3 t_targetPosition = Vector3.zero;
                    
                    if (_selectedUnits.Count > 1)
                    {
                        float t_radialOffset = MathLib.R360 / _selectedUnits.Count * t_unitIndex;
                        Vector2 t_radialPositionOffset = MathLib.radiansToVector(t_radialOffset, 38.0f);
                        t_targetPosition.x = t_radialPositionOffset.x;
                        t_targetPosition.z = t_radialPositionOffset.y;

                        t_unitIndex++;
                    }                    

                    t_unit.targetPosition = t_worldPosition + t_targetPosition;

                    if (t_unit is GE_BaseHero)
                    {
                        GE_BaseHero hero
                                    = (GE_BaseHero)t_unit;
                        if (hero != null)
                        {
                            hero.triggerAffirmativeOrderSound();
                        }
                    }
                }
            }
        }

        return false;
    }
    public override bool handlePinchClose(float mag, float ratio, Vector3 centroid)
    {
        return false;
    }
    public override bool handlePinchOpen(float mag, float ratio, Vector3 centroid)
    {
        return false;
    }
    public override bool handleMouseWheel(float wDelta, Vector3 mousePosition)
    { return false; }
    #endregion //input

    public override void Update()
    {
        // Every 1.5 seconds of MGTime, enemies are sorted by genericSortingMetric and reversed,
        // leaving the highest metric first.
        _enemySortTimer += MGTime.deltaTime;
        if (_enemySortTimer > 1.5f)
        {
            _enemySortTimer = 0.0f;
            // Sort the everything onece in a while to increase performance
            _enemies.Sort((GE_BaseUnit e1, GE_BaseUnit e2) => e1.genericSortingMetric.CompareTo(e2.genericSortingMetric));
            _enemies.Reverse();
        }

        // Needs at least two entries. A pair becomes one HUD message for 10 seconds when no custom
        // message is showing, and the pair is removed either way, so a pair arriving during
        // another message is never shown.
        if(_enemyNotificationQueue.Count > 1)
        {
            if (!UI_Screen_Gameplay.instance.hasCustomHUDMSG())
            {
                UI_Screen_Gameplay.instance.setCustomHUDMSG("New enemy detected: " + _enemyNotificationQueue[0] + " - " + _enemyNotificationQueue[1], 10.0f);
            }

            _enemyNotificationQueue.RemoveAt(0);
            _enemyNotificationQueue.RemoveAt(0);
        }
    }
}
