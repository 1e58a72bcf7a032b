/*
 * Swimming fish enemy. With no target it wanders: a sine yaw wobble and random speed bursts drive
 * it. With a target it eases back to its original speed and turns six times faster. setBaseDisplay
 * is emptied, so the base behaviour runs only where Update calls it, after turnSpeed is chosen.
 * Whenever it is above y = 0, a growing downward pull drops it back.
 */
using UnityEngine;

public class GE_DeathCod : GE_BaseEnemy
{
	public Transform propellor;
	
	private float _radianSin;
	
	private float _radianSinAmp;
	
	private float _swimTimer;
	
	private float _swimInterval = 2f;
	
	private float _grav;
	
	/// <summary>
	/// Holds moveSpeedBase from init; Update eases the live base speed relative to it.
	/// </summary>
	protected float _moveSpeedBaseOriginal = 1f;
	
	public float swimModifier = 1f;

	public override void init()
	{
		base.init();
		_moveSpeedBaseOriginal = moveSpeedBase;
		_movementEaseThreshhold = 100f;
		// Random starting phase up to MathLib.R360 for the wobble.
		_radianSin = UnityEngine.Random.value * MathLib.R360;
		_wpDistThresh = 60f;
	}

	protected override void setAttackDisplay(bool rewind)
	{
		base.setAttackDisplay(rewind);
	}

	protected override void setMovementDisplay()
	{
		base.setMovementDisplay();
	}

	protected override void setBaseDisplay()
	{
	}

	public override void Update()
	{
		base.Update();
		if (propellor != null)
		{
			// The propeller spins before the UI check, so it turns in UI too.
			propellor.Rotate(0f, 0f, 900f * MGTime.deltaTime);
		}
		if (isInUI)
		{
			return;
		}
		// The phase rate rises from 0.1 at amplitude 0 to 0.6 at amplitude 1.
		_radianSin += (0.1f + 0.5f * _radianSinAmp) * MGTime.deltaP * moveSpeedMultiplyer * swimModifier;
		if (_aggressionTarget == null)
		{
			turnSpeed = 1.5f / 60f;
			base.setBaseDisplay();
			_swimTimer += MGTime.deltaTime;
			// Every 2–8 seconds a burst sets the amplitude to 1, and it then decays toward 0.
			if (_swimTimer > _swimInterval)
			{
				_swimTimer = 0f;
				_swimInterval = 2f + UnityEngine.Random.value * 6f;
				_radianSinAmp = 1f;
			}
			_radianSinAmp += (0f - _radianSinAmp) * (MGTime.delta10 * 0.05f);
			// Target speed is (2.5·amp + 0.4) × original: amplitude 1 gives 2.9×, amplitude 0
			// gives 0.4×.
			moveSpeedBase += (_radianSinAmp * _moveSpeedBaseOriginal * 2.5f + 0.4f * _moveSpeedBaseOriginal - moveSpeedBase) * MGTime.delta20;
		}
		else
		{
			turnSpeed = 9f / 60f;
			moveSpeedBase += (_moveSpeedBaseOriginal - moveSpeedBase) * MGTime.delta20;
			base.setBaseDisplay();
		}
		if (!_isAtTargetPosition)
		{
			// The wobble adds up to 5.5 × amp × deltaP × multiplier degrees of yaw, and only while
			// not at the target position.
			_currentTurnRotation.eulerAngles = new Vector3(_currentTurnRotation.eulerAngles.x, _currentTurnRotation.eulerAngles.y + Mathf.Sin(_radianSin) * _radianSinAmp * 5.5f * MGTime.deltaP * moveSpeedMultiplyer, _currentTurnRotation.eulerAngles.z);
		}
		if (base.transform.position.y > 0f)
		{
			// The pull grows by 0.5 per update, not per second. The cod is clamped to 0 and the
			// pull resets once it is at or below 0.
			_grav -= 0.5f;
			base.transform.Translate(0f, _grav, 0f);
			if (base.transform.position.y < 0f)
			{
				base.transform.position = new Vector3(base.transform.position.x, 0f, base.transform.position.z);
			}
		}
		else
		{
			_grav = 0f;
		}
	}
}
