/*
 * Bombardier hero: base setup plus its voice set, repair speed, a raised line-of-sight ray source,
 * a doubled shadow and a head material swap. Each frame, while the weapon has a target, it sets
 * the weapon lead from the target's movement since the last frame, scaled by 190. It then damps
 * that lead by how closely it lines up with the weapon's facing. Without a target the lead is
 * zeroed and tracking restarts.
 */
using UnityEngine;

public class GE_Hero_Bombardier : GE_BaseHero
{
	private bool _trackingTarget;
	private Vector3 _lasttargetPosition = Vector3.zero;

	public GE_Hero_Bombardier()
	{
		
	}
	
	public override void init()
	{
		base.init();
	 
		initVoiceArrays("bombardier");
		
		repairSpeed = .0013f;
		LOSRaySourceOffset = new Vector3(0, 150, 0);
	}
	
	public override void createShadow()
	{
		base.createShadow();
		_shadow.transform.localScale = Vector3.one * 2;
	}
	
	public override void triggerUsePowerSound(GE_BaseActiveAbility inAbility)
	{
		if(inAbility.skillName == "firebomb") MGSoundManager.instance.playSoundByName("firebombs_lockon");
		if(inAbility.skillName == "electrobomb") MGSoundManager.instance.playSoundByName("firebombs_lockon");
		if(inAbility.skillName == "fragbomb") MGSoundManager.instance.playSoundByName("firebombs_lockon");
	}
	
	public override void initEquipment()
	{
		base.initEquipment();
		swapMaterialOnMeshPieceByName( OTTTDAssets.instance.mat_bombardierHead, "head" );
	}
	
	public override void Update()
	{
		base.Update();
		
		if(_wpn != null)
		{
			if(_aggressionTarget != null)
			{
				// set weapon lead offset
				
				if(!_trackingTarget)
				{
					// On the first frame on a target, the last position is seeded here so the lead
					// starts at zero instead of measuring from a stale position.
					_trackingTarget = true;
					_lasttargetPosition = _aggressionTarget.transform.position;
				}
				_wpn.weaponLead = (_aggressionTarget.transform.position - _lasttargetPosition)*190.0f;
				
				float f = Vector3.Dot(_wpn.weaponLead.normalized, (_currentWeaponRotation*Vector3.forward).normalized);
				// Lead along the aim direction (|f| = 1) is removed entirely, while lead at right
				// angles to it (f = 0) is kept in full.
				_wpn.weaponLead *= 1.0f - Mathf.Abs(f)/1.0f;
				
				_lasttargetPosition = _aggressionTarget.transform.position;
			}else
			{
				_wpn.weaponLead = Vector3.zero;
				_trackingTarget = false;
			}
		}
	}
}
