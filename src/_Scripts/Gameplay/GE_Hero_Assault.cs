/*
 * Assault hero: after base init it loads the assault voice set and sets its repair speed, doubles
 * its shadow scale, and plays a sound for the shockWave power.
 */
using UnityEngine;

public class GE_Hero_Assault : GE_BaseHero
{
	public GE_Hero_Assault()
	{
		
	}
	
	public override void init()
	{
		base.init();
		
		initVoiceArrays("assault");
		
		repairSpeed = .0015f;
	}
	
	public override void createShadow()
	{
		base.createShadow();
		_shadow.transform.localScale = Vector3.one * 2;
	}
	
	public override void triggerUsePowerSound(GE_BaseActiveAbility inAbility)
	{
		if(inAbility.skillName == "shockWave") MGSoundManager.instance.playSoundByName("assault_shockwave");
	}
	
	public override void Update()
	{
		base.Update();
	}
}
