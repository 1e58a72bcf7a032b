/*
 * Drives a crab enemy's Animator from the base enemy's display hooks. The movement, attack and
 * idle hooks each set the moving, aiming and firing flags and the playback speed. canAttack holds
 * fire until turn and aim are both within 10 degrees and the aim state is more than three-quarters
 * played. When the aim state rewinds, setAttackDisplay jumps to the fire state and starts a
 * 3-second recovery timer, which Update counts down.
 */
using UnityEngine;

public class GE_Crabtaur : GE_BaseEnemy
{
	public Animator anim;
	
	public Transform legL_f;
	
	public Transform legL_m;
	
	public Transform legL_r;
	
	public Transform legR_f;
	
	public Transform legR_m;
	
	public Transform legR_r;
	
	public Transform body;
	
	/// <summary>
	/// Each hash is -1 until init sets it, and is compared with the nameHash of animator layer 0.
	/// </summary>
	protected int idleHash = -1;
	
	protected int moveHash = -1;
	
	protected int aimHash = -1;
	
	protected int fireHash = -1;
	
	private float _aimTimer;
	
	public float moveAnimSpeed = 1f;
	
	/// <summary>
	/// Set to 3 on each shot and lowered every Update, so it goes below zero; only "&gt; 0" is
	/// tested.
	/// </summary>
	private float _recoverTimer;

	public override void init()
	{
		base.init();
		idleHash = Animator.StringToHash("base.idle");
		moveHash = Animator.StringToHash("base.walk");
		aimHash = Animator.StringToHash("base.aim");
		fireHash = Animator.StringToHash("base.fire");
	}

	protected override void conformAimToTurn()
	{
		// While a target exists, aim is not forced to follow the body's turn.
		if (_aggressionTarget == null)
		{
			base.conformAimToTurn();
		}
	}

	protected override void setMovementDisplay()
	{
		base.setMovementDisplay();
		AnimatorStateInfo currentAnimatorStateInfo = anim.GetCurrentAnimatorStateInfo(0);
		if (currentAnimatorStateInfo.nameHash == moveHash)
		{
			moveSpeed = moveSpeedBase * moveSpeedMultiplyer;
		}
		else
		{
			// Outside the walk state, speed follows the transition: normalizedTime 0 gives 0.33×
			// base, 0.5 gives 0.715×, and 1 gives 1.1×.
			AnimatorTransitionInfo animatorTransitionInfo = anim.GetAnimatorTransitionInfo(0);
			moveSpeed = (0.33f + animatorTransitionInfo.normalizedTime * 0.77f) * moveSpeedBase * moveSpeedMultiplyer;
		}
		anim.SetBool("moving", true);
		anim.SetBool("firing", false);
		anim.SetBool("aiming", false);
		// Example: a multiplier of 2 gives num = 1.5 and an animator speed of moveAnimSpeed × 1.5
		// × 1.2 × 2 = 3.6 × moveAnimSpeed.
		float num = 1f + (moveSpeedMultiplyer - 1f) * 0.5f;
		anim.speed = moveAnimSpeed * num * 1.2f * moveSpeedMultiplyer;
	}

	protected override void attackTarget(GE_BaseUnit inTarget)
	{
		anim.SetBool("aiming", true);
		anim.SetBool("moving", false);
		// The firing flag is cleared while the last shot's recovery time is still running.
		if (_recoverTimer > 0f)
		{
			anim.SetBool("firing", false);
		}
		base.attackTarget(inTarget);
	}

	protected override bool canAttack()
	{
		// Refuses to attack unless both the aim and turn differences are within 10 degrees; the
		// animator flags are set only after this check passes.
		if (_aimDiffAngle > 10f || _turnDiffAngle > 10f)
		{
			return false;
		}
		AnimatorStateInfo currentAnimatorStateInfo = anim.GetCurrentAnimatorStateInfo(0);
		anim.SetBool("aiming", true);
		anim.SetBool("moving", false);
		if (currentAnimatorStateInfo.nameHash == aimHash && currentAnimatorStateInfo.normalizedTime > 0.75f)
		{
			return base.canAttack();
		}
		return false;
	}

	protected override void setAttackDisplay(bool rewind)
	{
		_aimTimer += MGTime.deltaTime;
		AnimatorStateInfo currentAnimatorStateInfo = anim.GetCurrentAnimatorStateInfo(0);
		base.setAttackDisplay(rewind);
		anim.SetBool("aiming", true);
		anim.SetBool("moving", false);
		anim.speed = 1f;
		// Only a rewind while in the aim state starts a shot. It plays fire from time 0 and arms
		// the 3-second recovery.
		if (currentAnimatorStateInfo.nameHash == aimHash && rewind)
		{
			anim.SetBool("firing", true);
			_recoverTimer = 3f;
			anim.Play(fireHash, 0, 0f);
		}
	}

	protected override void setIdleDisplay()
	{
		base.setIdleDisplay();
		anim.SetBool("moving", false);
		anim.SetBool("firing", false);
		anim.SetBool("aiming", false);
		anim.speed = 0.6f * moveSpeedMultiplyer;
	}

	public override void Update()
	{
		// Returning before base.Update in UI also stops the recovery countdown.
		if (isInUI)
		{
			return;
		}
		base.Update();
		_recoverTimer -= MGTime.deltaTime;
	}
}
