/// <summary>
/// Passive that multiplies the hero's repairSpeed by 1 plus the repairGunBoost constant times rank,
/// once. The stat lists show the added percentage.
/// </summary>
public class GE_PassiveSkill_Mechanic : GE_BasePassiveSkill
{
    public GE_PassiveSkill_Mechanic()
	{
	}
	

	
	
	public override string getSkillDescription()
	{
		return "Repairs towers & wife's car at a faster rate.";
	}
	
	public override int getMaxRank()
	{
		return 20;
	}
	
	public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
	{
		return 1;
	}
	
	public override System.Collections.Generic.List<string> getStatsListCurrent()
	{
		var repairBonus = GE_GameConst.getSkillVal_repairGunBoost() * skillRank;
		
		var toReturn = new System.Collections.Generic.List<string>();
		// Example: a constant of 0.05 at rank 20 gives 1.0, shown as "+100% repair", which doubles
		// repairSpeed.
		toReturn.Add( "+" + (repairBonus * 100.0f) + "% repair");
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		var repairBonus = GE_GameConst.getSkillVal_repairGunBoost() * (skillRank+1);
		
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "+" + (repairBonus * 100.0f) + "% repair");
		
		return toReturn;
	}
	
	
	
	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{
        // The boost is multiplicative, so each further call compounds it.
        inHero.repairSpeed *= 1.0f + (GE_GameConst.getSkillVal_repairGunBoost() * skillRank);
	}
	
	public override void  applyOngoingEffect(GE_BaseHero inHero)
	{
	}
	
}
