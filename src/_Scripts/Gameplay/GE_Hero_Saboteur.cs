/*
 * Saboteur hero: quieter chatter, low repair speed, a backpack material swap and mine sounds. When
 * setAttackDisplay is called with rewind, a current target and sabotageRank above zero, it adds a
 * new sabotage affector of that rank with lifespan 5 to the target. It does this before the base
 * display runs.
 */
using UnityEngine;

public class GE_Hero_Saboteur : GE_BaseHero
{
	public int sabotageRank;
	
	public GE_Hero_Saboteur()
	{
		
	}
	
	public override void init()
	{
		base.init();
		
		initVoiceArrays("saboteur");
		
		_chatterVolume = .5f;
		
		repairSpeed = .001f;
	}
	
	public override void initEquipment()
	{
		base.initEquipment();
		swapMaterialOnMeshPieceByName( OTTTDAssets.instance.mat_saboteurBackpack, "backpack" );
	}
	
	public override void triggerUsePowerSound(GE_BaseActiveAbility inAbility)
	{
		if(inAbility.skillName == "landmine") MGSoundManager.instance.playSoundByName("mine");
		if(inAbility.skillName == "firemine") MGSoundManager.instance.playSoundByName("mine");
	}
	
	protected override void setAttackDisplay(bool rewind)
	{
		if(rewind && _aggressionTarget != null && sabotageRank > 0)
		{
			GE_UnitAffector_Sabotage affector = new GE_UnitAffector_Sabotage();
			affector.effectRank = sabotageRank;
			affector.effectLifespan = 5;
			_aggressionTarget.addAffector(affector);
		}	
		
		base.setAttackDisplay(rewind);
	}
	
	public override void Update()
	{
		base.Update();
	}
}
