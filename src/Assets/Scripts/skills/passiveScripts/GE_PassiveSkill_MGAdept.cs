/// <summary>
/// Passive that boosts a machine-gun-class weapon once, in applyInitialEffect. Physical, energy and
/// fire damage are each multiplied by 1 plus the damage constant times rank. Reload time shrinks by
/// the reload constant times rank, down to a floor. Heroes with other weapon classes get nothing.
/// </summary>
public class GE_PassiveSkill_MGAdept : GE_BasePassiveSkill
{

    public GE_PassiveSkill_MGAdept()
	{
	}
	

	
	public override string getSkillDescription()
	{
		return "Someone paid attention in boot camp! Extra damage and faster reloads with machine guns.";
	}
	
	public override int getMaxRank()
	{
		return 10;
	}
	
	public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
	{
		return 3;
	}
	
	public override System.Collections.Generic.List<string> getStatsListCurrent()
	{
		var bonusDMG = GE_GameConst.getSkillVal_mgAdept_DMG() * skillRank * 100;
		var bonusReload = GE_GameConst.getSkillVal_mgAdept_reload() * skillRank * 100;
		
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "damage +" + bonusDMG + "%");
		toReturn.Add( "reload speed +" + bonusReload + "%");
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		var bonusDMG = GE_GameConst.getSkillVal_mgAdept_DMG() * (skillRank+1) * 100;
		var bonusReload = GE_GameConst.getSkillVal_mgAdept_reload() * (skillRank+1) * 100;
		
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "damage +" + bonusDMG + "%");
		toReturn.Add( "reload speed +" + bonusReload + "%");
		
		return toReturn;
	}
	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{
		if(inHero.getWPN().weaponClass == ENUM_weaponClass.machineGun)
		{
			// Example: a damage constant of 0.05 at rank 10 multiplies each damage type by 1.5.
			inHero.getWPN().physicalDamage *= 1.0f + (GE_GameConst.getSkillVal_mgAdept_DMG() * skillRank);
			inHero.getWPN().energyDamage *= 1.0f + (GE_GameConst.getSkillVal_mgAdept_DMG() * skillRank);
			inHero.getWPN().fireDamage *= 1.0f + (GE_GameConst.getSkillVal_mgAdept_DMG() * skillRank);
			
			// The factor is 1 minus the reduction: a constant of 0.04 at rank 10 gives 0.6, so a
			// reload time of 2 becomes 1.2. A reduction above 1 makes the factor negative, and the
			// floor below then lifts the result to 0.1.
			inHero.getWPN().reloadTime *= 1.0f - (GE_GameConst.getSkillVal_mgAdept_reload() * skillRank);
			if(inHero.getWPN().reloadTime < 0.1f)
				inHero.getWPN().reloadTime = 0.1f;
		}
	}
	
	public override void  applyOngoingEffect(GE_BaseHero inHero)
	{
	}
	
}
