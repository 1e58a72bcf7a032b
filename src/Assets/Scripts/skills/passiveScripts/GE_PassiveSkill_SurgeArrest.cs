/// <summary>
/// Passive that lowers the hero's energy damage multiplier by the surgeProtected constant per rank,
/// once, with a floor. The stat lists show the reduction as a percentage.
/// </summary>
public class GE_PassiveSkill_SurgeArrest : GE_BasePassiveSkill
{
    public GE_PassiveSkill_SurgeArrest()
	{
	}
	
	public override string getSkillDescription()
	{
		return "Reduces the amount of energy damage taken while also helping blood circulation.";
	}
	
	public override int getMaxRank()
	{
		return 5;
	}
	
	public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
	{
		return 3;
	}
	
	public override System.Collections.Generic.List<string> getStatsListCurrent()
	{
		var reductionAmount = GE_GameConst.getSkillVal_surgeProtected() * skillRank * 100.0f;
						
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( reductionAmount + "% reduction");
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		var reductionAmount = GE_GameConst.getSkillVal_surgeProtected() * (skillRank+1) * 100.0f;
						
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( reductionAmount + "% reduction");
		
		return toReturn;
	}
	
	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{
	 // Example: starting from 1.0 with a constant of 0.08 at rank 5, the multiplier becomes 0.6.
	 // Each call subtracts again.
	 inHero.energy_dmg_multiplyer -= GE_GameConst.getSkillVal_surgeProtected() * skillRank;
	 // The 0.01 floor keeps the multiplier positive if the reduction reaches or exceeds it.
	 if(inHero.energy_dmg_multiplyer < 0.01f)
		 inHero.energy_dmg_multiplyer = 0.01f;
	}
	
	public override void  applyOngoingEffect(GE_BaseHero inHero)
	{
	}
}
