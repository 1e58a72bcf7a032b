/// <summary>
/// Passive whose damage bonus grows as the hero loses health. applyInitialEffect turns on the
/// ongoing flag, and each applyOngoingEffect call adds to arbitraryDynamicDMGBonusMultipier in
/// proportion to missing health and rank.
/// </summary>
public class GE_PassiveSkill_Vengeance : GE_BasePassiveSkill
{
	
    public GE_PassiveSkill_Vengeance()
	{
	}
	
	public override string getSkillDescription()
	{
		return "You're like Rocky Balboa - the more you're injured, the more damage you deal.";
	}
	
	public override int getMaxRank()
	{
		return 5;
	}
	
	public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
	{
		return 5;
	}
	
	public override System.Collections.Generic.List<string> getStatsListCurrent()
	{
		// The listed figure equals the ongoing bonus at zero health.
		var reductionPercentage = GE_GameConst.getSkillVal_vengeance() * skillRank * 100;
						
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "damage +" + reductionPercentage + "%");
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		var reductionPercentage = GE_GameConst.getSkillVal_vengeance() * (skillRank+1) * 100;
						
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "damage +" + reductionPercentage + "%");
		
		return toReturn;
	}
	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{
		hasOnGoingEffect = true;
	}
	
	public override void  applyOngoingEffect(GE_BaseHero inHero)
	{
		// Example: a constant of 0.1 at rank 5 and 40% health adds 0.1 * 0.6 * 5 = 0.3. At full
		// health it adds 0.
		inHero.arbitraryDynamicDMGBonusMultipier += GE_GameConst.getSkillVal_vengeance() * (1.0f - inHero.getHealthP()) * skillRank;
	}
	
}
