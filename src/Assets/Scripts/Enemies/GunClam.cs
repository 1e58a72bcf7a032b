/*
 * Hopping clam enemy. It moves and turns only while airborne, and it jumps with vertical speed 5
 * after 0.6 s on the ground. The hinge value opens toward 1 when facing a target within 10 degrees
 * and closes toward 0 otherwise. Damage multipliers scale with the hinge, and attacks need it at
 * 0.75 or more. A hero's hit redirects aggression to that hero, and only heroes are ever targets.
 */
using System.Collections.Generic;
using UnityEngine;

public class GE_EnemySC_GunClam : GE_BaseEnemy
{
	public GameObject mainBody;
	
	public GameObject gcTop;
	
	private float _jumpY;
	
	private float _jumpVY;
	
	private float _jumpTimer;
	
	/// <summary>
	/// These base values, captured in init, cap the hinge-scaled damage multipliers in Update.
	/// </summary>
	private float _basePhysMultiplier;
	
	private float _baseEnMultiplier;
	
	private float _baseFireMultiplier;
	
	private float _hingeOpen;
	
	public bool isHyper;
	
	private float _turnSpeedBoost = 1f;

	public override void init()
	{
		base.init();
		_basePhysMultiplier = phys_dmg_multiplyer;
		_baseEnMultiplier = energy_dmg_multiplyer;
		_baseFireMultiplier = fire_dmg_multiplyer;
		_movementEaseThreshhold = 75f;
		_wpDistThresh = 75f;
	}

	public override void dealDamage(float dmg, GE_GameConst.dmgType dType, GE_BaseUnit inSourceUnit)
	{
		GE_BaseHero gE_BaseHero = inSourceUnit as GE_BaseHero;
		if (gE_BaseHero != null)
		{
			// Any damage from a hero sets the interrupt value to 2 and makes that hero the target
			// before base damage is applied.
			_interuptVal = 2f;
			movementProgressionInterupt();
			_aggressionTarget = gE_BaseHero;
		}
		base.dealDamage(dmg, dType, inSourceUnit);
	}

	protected override void setMovementDisplay()
	{
		base.setMovementDisplay();
		// Moving closes the hinge at rate 5 per second.
		_hingeOpen += (0f - _hingeOpen) * MGTime.deltaTime * 5f;
	}

	protected override void setAttackDisplay(bool rewind)
	{
		base.setAttackDisplay(rewind);
		if (_aggressionTarget != null)
		{
			float num = Quaternion.Angle(_currentTurnRotation, Quaternion.LookRotation(_aggressionTarget.transform.position - base.transform.position));
			if (num < 10f)
			{
				// Facing the target keeps the jump timer at 0, so the clam stays grounded while it
				// aims, and opens the hinge at rate 10.
				_jumpTimer = 0f;
				_hingeOpen += (1f - _hingeOpen) * MGTime.deltaTime * 10f;
			}
			else
			{
				_hingeOpen += (0f - _hingeOpen) * MGTime.deltaTime * 10f;
			}
		}
	}

	protected override bool canAttack()
	{
		// Expects _aggressionTarget to be set.
		float num = Quaternion.Angle(_currentTurnRotation, Quaternion.LookRotation(_aggressionTarget.transform.position - base.transform.position));
		if (_hingeOpen < 0.75f || num > 10f)
		{
			return false;
		}
		return base.canAttack();
	}

	protected override void updateTotalTargets()
	{
		_totalTargetUnitsArray.Clear();
		_totalTargetUnitsArray.AddRange(GE_SubSys_UnitManager.instance.getHeroes());
	}

	public override void setHQMode()
	{
		base.setHQMode();
		_movementEaseThreshhold = 120f;
		// HQ mode widens the thresholds and doubles the airborne turn speed.
		_targetLocationThreshhold = 900f;
		_turnSpeedBoost = 2f;
	}

	public override void Update()
	{
		base.Update();
		// Hinge 0 gives 0.1 and hinge 1 gives 1.0, capped at the base value. For example, a base
		// of 0.5 caps hinge 1 at 0.5.
		phys_dmg_multiplyer = 0.1f + _hingeOpen * 0.9f;
		if (phys_dmg_multiplyer > _basePhysMultiplier)
		{
			phys_dmg_multiplyer = _basePhysMultiplier;
		}
		energy_dmg_multiplyer = 0.1f + _hingeOpen * 0.9f;
		if (energy_dmg_multiplyer > _baseEnMultiplier)
		{
			energy_dmg_multiplyer = _baseEnMultiplier;
		}
		fire_dmg_multiplyer = 0.1f + _hingeOpen * 0.9f;
		if (fire_dmg_multiplyer > _baseFireMultiplier)
		{
			fire_dmg_multiplyer = _baseFireMultiplier;
		}
		// Hyper caps energy and fire multipliers at 0.25; physical is left as is.
		if (isHyper)
		{
			if (energy_dmg_multiplyer > 0.25f)
			{
				energy_dmg_multiplyer = 0.25f;
			}
			if (fire_dmg_multiplyer > 0.25f)
			{
				fire_dmg_multiplyer = 0.25f;
			}
		}
		// The top rotates from -8 degrees when closed to 37 degrees when open.
		gcTop.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -8f + _hingeOpen * 45f));
		if (_jumpTimer > 0.6f)
		{
			_jumpTimer = 0f;
			_jumpVY = 5f;
		}
		mainBody.transform.localPosition = new Vector3(0f, _jumpY, 0f);
		mainBody.transform.localRotation = Quaternion.Euler(new Vector3(0f, -90f, _jumpY * 0.75f));
		// Height uses deltaP and fall speed uses 20 per second. The height clamps at 0 while the
		// velocity keeps sinking until the next jump sets it to 5.
		_jumpY += _jumpVY * MGTime.deltaP;
		_jumpVY -= MGTime.deltaTime * 20f;
		if (_jumpY < 0f)
		{
			_jumpY = 0f;
		}
		// In the air it moves and turns; on the ground it stands still and counts toward the next
		// jump.
		if (_jumpY > 0f)
		{
			turnSpeed = 0.1f * _turnSpeedBoost * moveSpeedMultiplyer;
			moveSpeed = moveSpeedBase * moveSpeedMultiplyer;
		}
		else
		{
			_jumpTimer += MGTime.deltaTime;
			moveSpeed = 0f;
			turnSpeed = 0f;
			turnSpeed = 0f;
		}
	}
}
