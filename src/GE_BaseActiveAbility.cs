/*
 * Holds the cooldown and prep state that the active abilities share. A timer counts up in each
 * activeUpdate until it reaches the duration. Prepping toggles only when the timer is full.
 * Executing logs the use, clears prep, restarts the timer and plays the hero's power sound.
 * Subclasses call base.init and then usually assign their own cooloffDuration, which refills the
 * timer.
 */
using UnityEngine;

public class GE_BaseActiveAbility : GE_HeroSkill {
	public GE_BaseHero heroUnit;
	public float cooloffTimer = 0f;
    /// <summary>
    /// This field is read only through cooloffDuration, whose setter applies the hero's modifier.
    /// </summary>
    private float _cooloffDuration = 60f;
	public bool activeEffectIsPrepped = false; //hold button down to prep effect
	public bool requiresTarget = false; //don't need to hold button down; release button and it targets on spot, clicking on spot seeds target
	public string preppedDescription = "base ability";

	public virtual void init() {
		cooloffTimer = cooloffDuration;
	}

	public override bool getIsActive()
	{
		return true;
	}

	//prop's+++++++++++++++++++++++++++++++++++++++++++++++++++++++
	public float timerP { get {
			// This is the fraction of the cooldown that has elapsed: 0 right after use and 1 when
			// ready. With a 60-second duration and 15 seconds elapsed it is 0.25.
			return cooloffTimer / cooloffDuration;
		}
	}

	public float cooloffDuration { get{ 
			return _cooloffDuration; 
		} set {
			// The modifier is applied on every assignment, and each assignment also fills the
			// timer, so changing the duration makes the ability ready at once.
			if (heroUnit != null)
				value *= heroUnit.skillCooloffModifier;
			
            _cooloffDuration = value;
            cooloffTimer = value;
		} 
	}

	//effect augments++++++++++++++++++++++++++++++++++++++++++++++
	public float speedAugment = 1f;
	public float healthAugment = 1f;

	public float globalResistAugment = 1f;
	public float physResistAugment = 1f;
	public float energyResistAugment = 1f;
	public float fireResistAugment = 1f;
	public float chemicalResistAugment = 1f;

	public float globalDMGAugment = 1f;
	public float physDMGAugment = 1f;
	public float energyDMGAugment = 1f;
	public float fireDMGAugment = 1f;
	public float chemicalDMGAugment = 1f;


	//methods------------------------------------------------------
	//base											
	public virtual bool prepEffect() {
		// Prepping is refused during cooldown. When the ability is ready, a second call toggles
		// prep off, so the return value tells whether it is now prepped.
		if (cooloffTimer < cooloffDuration) {
			return false;
		}
		if (activeEffectIsPrepped == false) {
			activeEffectIsPrepped = true;
		} else {
			canclePrep();
		}
		return activeEffectIsPrepped;
	}

	public virtual void canclePrep() {
		activeEffectIsPrepped = false;
	}

	public virtual void executeActiveEffect(Vector3 inLocation, Vector3 screenPosition) {
		// Tracking events are sent only while the tracker's call count is under 400.
		if (CALVAVEX_Tracking.callNum < 400) CALVAVEX_Tracking.Event ("Game", "Use Active Skill", skillName, -1);
		activeEffectIsPrepped = false;
		cooloffTimer = 0f;

		heroUnit.triggerUsePowerSound (this);
	}

	public virtual void activeUpdate() {
		cooloffTimer += MGTime.deltaTime;
		// Clamping keeps timerP at most 1 and lets prepEffect's readiness check pass exactly at
		// full.
		if (cooloffTimer > cooloffDuration) cooloffTimer = cooloffDuration;
	}
}
