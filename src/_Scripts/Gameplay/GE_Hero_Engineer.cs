/*
 * Engineer hero: sets its repair speed and engineer voice set, scales its shadow by 1.5 and plays
 * power sounds, with ultratower also triggering special chatter. It attaches a backpack instance
 * to the torso mesh object when that object is found.
 */
using UnityEngine;

public class GE_Hero_Engineer : GE_BaseHero
{
	public GE_Hero_Engineer()
	{
		
	}
	
	public override void init()
	{
		base.init();
		
		repairSpeed = .002f;
		
		initVoiceArrays("engineer");
	}
	
	public override void createShadow()
	{
		base.createShadow();
		_shadow.transform.localScale = Vector3.one * 1.5f;
	}
	
	public override void triggerUsePowerSound(GE_BaseActiveAbility inAbility)
	{
		if(inAbility.skillName == "ultratower")
		{
			triggerSpecialCaseChatter("engineer_attackBoosted2");
			MGSoundManager.instance.playSoundByName("ultratower");
		}
		if(inAbility.skillName == "shieldDeploy") MGSoundManager.instance.playSoundByName("shieldUp");
	}
	
	public override void initEquipment()
	{
		base.initEquipment();
		
		GameObject torso = getGameObjectByName("m_suitMediumA_torso");
		if(torso != null)
		{
			Transform bpackTrans = (Transform)GameObject.Instantiate(OTTTDAssets.instance.TEMP_hc_hero_engineerBackpack);
			// Setting Transform.parent keeps the world pose, so the local position, scale and
			// rotation are applied afterwards to place the backpack relative to the torso.
			bpackTrans.parent = torso.transform;
			bpackTrans.transform.localPosition = new Vector3(0.000f, 10, -14);
			bpackTrans.transform.localScale = Vector3.one * 1.82f;
			bpackTrans.transform.localRotation = Quaternion.identity;
		}
	}
	
	public override void Update()
	{
		base.Update();
	}
}
