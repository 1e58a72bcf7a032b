/*
 * Rocketeer hero with tube-weapon animations, a jetpack jump and optional fallback targeting.
 * useJetpack clears the path and flags the jump. While the flag is set, resolvePathToLocation
 * places one locator instead of pathing, and Update lifts the animator roots through _yLift,
 * scales speed by altitude and remaining distance, and ends the jump on arrival. A jetpacking hero
 * is never a valid aggression target.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_Hero_Rocketeer : GE_BaseHero
{
    private bool _usingJetpack;
    private float _yLift;
    private float _yVel;
    private float _sqrDistReference;

    public GameObject particleContainer;

    public bool hasHQGuideAssist;
    public bool hasGotBack;


    public GE_Hero_Rocketeer()
    {

    }

    public override void init()
    {
        base.init();

        repairSpeed = .0014f;

        initVoiceArrays("rocketeer");

        idleHash = Animator.StringToHash("base.idle_tube");
        moveHash = Animator.StringToHash("base.run_tube");
        shootHash = Animator.StringToHash("base.shoot_tube");

        topAnim.SetBool("hasTubeWeapon", true);
        bottomAnim.SetBool("hasTubeWeapon", true);
        
    }
    
    public override void createShadow()
	{
		base.createShadow();
		_shadow.transform.localScale = Vector3.one * 1.5f;
	}
	
	public override void triggerUsePowerSound(GE_BaseActiveAbility inAbility)
	{
		if(inAbility.skillName == "jetpack") MGSoundManager.instance.playSoundByName("jetpack_start");
	}
	
	public override bool isValidAggressionTarget()
	{
		if(_usingJetpack) return false;
		return true;
	}
	

	public bool useJetpack(Vector3 inLocation)
	{
		if(GE_SubSys_UnitManager.instance.validateTargetMovePosition(inLocation))
		{
			// clear current travel path
			for(int i = 0; i < _movementNodes.Count; i++)
			{
				if(_movementNodes[i] !=null) _movementNodes[i].destruct();
			}
			_movementNodes.Clear();
			// set jetpack var to true and give target position	
			_usingJetpack = true;
			targetPosition = inLocation;	
			// Squared start distance, used as the denominator of distFactor in Update, which falls
			// from 1 at launch to 0 at arrival.
			_sqrDistReference = (inLocation - transform.position).sqrMagnitude;
			return true;
		}
		
		return false;
	}

    protected override void resolvePathToLocation(Vector3 tloc)
    {
        if (_usingJetpack)
        {
			GE_MovementLocatorNode node = _parentSystem.createObjectFromPrefab(OTTTDAssets.instance.mapHUD_destinationLocator) as GE_MovementLocatorNode;
			node.transform.position = tloc;
			_movementNodes.Add(node);
        }else base.resolvePathToLocation(tloc);
    }
    
    
    protected override void findAggressionTarget()
    {
        base.findAggressionTarget();
        // Fallback runs only when the base found nothing. The loop never breaks, so the last
        // matching enemy in the list wins, and a later hero threat can replace an earlier HQ
        // threat.
        if(_aggressionTarget == null && (hasHQGuideAssist || hasGotBack))
        {
            List<GE_BaseUnit> eList = GE_SubSys_UnitManager.instance.getEnemies();
            for(int i = 0; i < eList.Count; i++)
            {
                GE_BaseEnemy eb = eList[i] as GE_BaseEnemy;
                if(eb != null)
                {
                    if(eb.isThreateningHQ && hasHQGuideAssist)_aggressionTarget = eb;
                    else if(eb.isThreateningHero && hasGotBack)_aggressionTarget = eb;
                }
            }
        }
    }
    
    protected override bool doHomingWeaponSubCheck()
    {
        // Assumes _aggressionTarget is non-null. Marked targets always qualify; otherwise homing
        // needs an enemy threatening the HQ with hasHQGuideAssist, or threatening the hero with
        // hasGotBack.
        if(_aggressionTarget.isMarked) return true;
        
        bool returnVal = false;
        if(hasHQGuideAssist)
        {
            GE_BaseEnemy ebase = _aggressionTarget as GE_BaseEnemy;
            if(ebase != null)
            {
                returnVal = ebase.isThreateningHQ || returnVal;
            }
        }
        if(hasGotBack)
        {
            GE_BaseEnemy ebase = _aggressionTarget as GE_BaseEnemy;
            if(ebase != null)
            {
                returnVal = ebase.isThreateningHero || returnVal;
            }
        }
        return returnVal;
    }

    

	public override void Update()
	{
		base.Update();
		
		float maxLift = 75;
		
		if(_usingJetpack)
		{
		    // adjust particle systems
		    particleContainer.SetActive(true);
		
			topAnim.SetBool("jetpacking", true);
			bottomAnim.SetBool("jetpacking", true);
			
			// For example, with 4% of the squared start distance left, speedPerc is 0.8; below
			// 1.65% it floors at 0.33, and below 12.5 lift it is 0, so the hero climbs before
			// moving.
			float distFactor = _sqrDistToTargetPosition/_sqrDistReference;
			float speedPerc = 1;
			if(distFactor < .05f ) speedPerc = distFactor/.05f;
			if(speedPerc < .33f) speedPerc = .33f;
			if(_yLift < 12.5f) speedPerc = 0;
			
			// Eases moveSpeed, at rate 0.5 × deltaP, toward up to 3.5 × base speed in proportion
			// to lift over 75.
			moveSpeed += ((moveSpeedBase*3.5f * (_yLift/maxLift))*speedPerc - moveSpeed)*(.5f*MGTime.deltaP);
			
			// While jetpacking, _yVel is added twice per frame: here scaled by deltaP, and again
			// unscaled after this branch.
			_yLift += _yVel*MGTime.deltaP;
			// Above 35 the climb rate decays but never below 1, so lift keeps rising toward the
			// cap; below 35 it accelerates up to 5.
			if(_yLift > 35) 
			{
				_yVel -= .06f* MGTime.deltaP;
				if(_yVel < 1) _yVel = 1;
			}else
			{
				_yVel += .01f*MGTime.deltaP;
				if(_yVel < 0) 
				{
					_yVel = 0;
				}
                if(_yVel > 5) _yVel = 5;
            }
            if(_yLift > maxLift) _yLift = maxLift;
		}
		else
		{
			// adjust particle systems
		    particleContainer.SetActive(false);
		
			if(_yLift < 5)
			{
			}
			_yVel -= .1f*MGTime.deltaP;
			if(_yVel < -5) _yVel = -5;
		}
		
		_yLift += _yVel;
		if(_yLift < 0) _yLift = 0;
		// The 75 cap runs before the unscaled addition, so lift can briefly exceed 75 and is only
		// held to 100 here.
		if(_yLift > 100) _yLift = 100;
		
		
		
		topAnim.transform.localPosition = new Vector3(0, _yLift, 0);
		bottomAnim.transform.localPosition = new Vector3(0, _yLift, 0);
		
		// Arrival clears the jump, and the next frames fall at up to -5 per frame until lift
		// reaches 0.
		if(_isAtTargetPosition) 
		{
			topAnim.SetBool("jetpacking", false);
			bottomAnim.SetBool("jetpacking", false);
			
			_usingJetpack = false;
		}
	}
}
