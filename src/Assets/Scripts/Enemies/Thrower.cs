/*
 * Thrower enemy driven by "moving" and "attacking" animator flags. When the attack state rewinds
 * after recovery has expired, a launch is armed. Update then discharges the weapon manually once
 * launchDelay has passed and a target exists. The recovery timer gates the next throw. On death it
 * spawns each of transformationUnits at its position.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_Thrower : GE_BaseEnemy
{
	public Animator anim;
	
	protected int idleHash = -1;
	
	protected int moveHash = -1;
	
	protected int moveAltHash = -1;
	
	protected int attackHash = -1;
	
	private float _aimTimer;
	
	public float moveAnimSpeed = 1f;
	
	private bool _recovering;
	
	private float _recoverTimer;
	
	public float postThrowAnimationRecoverDuration = 3f;
	
	public float launchDelay = 0.5f;
	
	private float _launchTimer;
	
	/// <summary>
	/// Starts armed, so the first target is shot at after launchDelay without waiting for an attack
	/// rewind.
	/// </summary>
	private bool _launchedArmed = true;
	
	public bool useAltMove;
	
	public string moveAltName = string.Empty;

	public List<Transform> transformationUnits;

	public override void init()
	{
		base.init();
		idleHash = Animator.StringToHash("base.idle");
		moveHash = Animator.StringToHash("base.move");
		moveAltHash = Animator.StringToHash("base." + moveAltName);
		attackHash = Animator.StringToHash("base.attack");
		if (useAltMove)
		{
			anim.SetBool("altmove", true);
		}
	}

	protected override void conformAimToTurn()
	{
		if (_aggressionTarget == null)
		{
			base.conformAimToTurn();
		}
	}

	public override void killUnit(GE_BaseUnit inKilledBy = null)
	{
		if (_isDead)
		{
			return;
		}
		if (!isDead)
		{
			// Spawned units get this pathID, waypoint index and position, plus HQ mode if it is
			// threatening the HQ. The list is then cleared, so later calls spawn nothing.
			if (transformationUnits.Count > 0)
			{
				for (int i = 0; i < transformationUnits.Count; i++)
				{
					if (transformationUnits[i] != null)
					{
						GE_BaseEnemy gE_BaseEnemy = GE_SubSys_UnitManager.instance.spawnEnemyFromPrefab(transformationUnits[i], pathID);
						if (gE_BaseEnemy != null)
						{
							gE_BaseEnemy.waypointIndex = waypointIndex;
							gE_BaseEnemy.setPosition(base.transform.position);
							if (isThreateningHQ)
							{
								gE_BaseEnemy.setHQMode();
							}
						}
					}
				}
			}
			transformationUnits.Clear();
		}
		base.killUnit(inKilledBy);
	}

	protected override void setMovementDisplay()
	{
		base.setMovementDisplay();
		AnimatorStateInfo currentAnimatorStateInfo = anim.GetCurrentAnimatorStateInfo(0);
		if (currentAnimatorStateInfo.nameHash == moveHash || currentAnimatorStateInfo.nameHash == moveAltHash)
		{
			moveSpeed = moveSpeedBase * moveSpeedMultiplyer;
		}
		else
		{
			// Outside either move state, speed ramps with the transition: normalizedTime 0 gives
			// 0.33× base, 1 gives 1.1×.
			AnimatorTransitionInfo animatorTransitionInfo = anim.GetAnimatorTransitionInfo(0);
			moveSpeed = (0.33f + animatorTransitionInfo.normalizedTime * 0.77f) * moveSpeedBase * moveSpeedMultiplyer;
		}
		anim.SetBool("moving", true);
		anim.SetBool("attacking", false);
		// Example: a multiplier of 2 gives num = 1.5 and an animator speed of 1.5 × moveAnimSpeed.
		float num = 1f + (moveSpeedMultiplyer - 1f) * 0.5f;
		anim.speed = moveAnimSpeed * num;
	}

	protected override void setAttackDisplay(bool rewind)
	{
		_aimTimer += MGTime.deltaTime;
		AnimatorStateInfo currentAnimatorStateInfo = anim.GetCurrentAnimatorStateInfo(0);
		base.setAttackDisplay(rewind);
		// When recovery ends, one call sets moving and clears attacking; every other call keeps
		// attacking.
		if (_recovering && _recoverTimer < 0f)
		{
			anim.SetBool("moving", true);
			anim.SetBool("attacking", false);
			_recovering = false;
		}
		else
		{
			anim.SetBool("attacking", true);
			anim.SetBool("moving", false);
		}
		anim.speed = 1f;
		// A new throw starts only when the attack state rewinds and recovery has expired. It waits
		// postThrowAnimationRecoverDuration (default 3 s) before the next one.
		if (currentAnimatorStateInfo.nameHash == attackHash && rewind && _recoverTimer < 0f)
		{
			_launchedArmed = true;
			_recoverTimer = postThrowAnimationRecoverDuration;
			_recovering = true;
			_launchTimer = 0f;
		}
	}

	protected override void setIdleDisplay()
	{
		base.setIdleDisplay();
		anim.SetBool("moving", false);
		anim.SetBool("attacking", false);
		anim.speed = 0.6f * moveSpeedMultiplyer;
	}

	public override void Update()
	{
		base.Update();
		if (_launchedArmed && _aggressionTarget != null)
		{
			_launchTimer += MGTime.deltaTime;
			// The discharge happens once per armed throw, launchDelay seconds after arming, and
			// only with a weapon present.
			if (_launchTimer > launchDelay && _wpn != null)
			{
				_wpn.manualDischarge(_aggressionTarget);
				_launchedArmed = false;
			}
		}
		// The timer keeps falling below zero, and the tests compare it with 0.
		_recoverTimer -= MGTime.deltaTime;
	}
}
