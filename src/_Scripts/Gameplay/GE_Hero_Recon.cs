/*
 * Recon hero with a fading laser sight. laserStrength rises while the hero attacks a target and
 * falls otherwise, clamped to 0..1. While it is above zero, a red additive line is drawn from the
 * barrel exit 1000 units along the weapon's negative up axis.
 */
using UnityEngine;

public class GE_Hero_Recon : GE_BaseHero
{
	public GameObject laserBack;
	public GameObject laserFront;
	private float laserStrength;

	public GE_Hero_Recon()
	{
		
	}
	
	public override void init()
	{
		base.init();
		
		repairSpeed = .0018f;
		initVoiceArrays("recon");
	}
	
	public override void triggerUsePowerSound(GE_BaseActiveAbility inAbility)
	{
		if(inAbility.skillName == "cloak") MGSoundManager.instance.playSoundByName("invisi_on", true, .5f);
		if(inAbility.skillName == "airSupport") MGSoundManager.instance.playSoundByName("callDrone", true, .5f);
	}
	
	public override void Update()
	{
		base.Update();
		
		bool firing = false;
		
		if(_aggressionTarget != null && _attackingTarget) firing = true;
		
		if(firing)
		{
			// Fixed per-frame steps that are not scaled by frame time, so a full fade in or out
			// takes 100 frames.
			laserStrength += .01f;
			if(laserStrength > 1) laserStrength = 1;
		}else
		{
			laserStrength -= .01f;
			if(laserStrength < 0) laserStrength = 0;
		}
		if(laserStrength > 0 && _wpn != null)
		{
			GE_SubSys_FXManager.instance.addGradientGeometryLine( GE_SubSys_FXManager.blendMode.addMode, _wpn.barrelExitPosition, _wpn.barrelExitPosition - (_wpn.transform.up * 1000), 
				2, new Color(.25f*laserStrength, 0, 0, 1), new Color(.5f*laserStrength, 0, 0, 1), 1, 0, true);
		}
	}
}
