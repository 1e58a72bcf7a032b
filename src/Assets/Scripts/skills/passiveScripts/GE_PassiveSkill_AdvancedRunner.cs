/// <summary>
/// Passive skill with up to five ranks at three points each. Its stat lines report a damage
/// reduction equal to the advancedRunner constant times rank, shown as a percentage.
/// </summary>
public class GE_PassiveSkill_AdvancedRunner : GE_BasePassiveSkill
{
    public GE_PassiveSkill_AdvancedRunner()
	{
	}

	
	
	public override string getSkillDescription()
	{
		return "You're faster than a percentage of speeding bullets! Take less damage while moving.";
	}
	
	public override string getDisplayName()
	{
		return "ADV. RUNNER";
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
		// Example: a constant of 0.04 at rank 3 gives 0.04 * 3 * 100 = 12, shown as "12%
		// reduction".
		var reductionAmount = GE_GameConst.getSkillVal_advancedRunner() * skillRank * 100.0f;
						
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( reductionAmount + "% reduction");
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		// Uses the same formula one rank ahead, to preview the next upgrade.
		var reductionAmount = GE_GameConst.getSkillVal_advancedRunner() * (skillRank+1) * 100.0f;
						
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( reductionAmount + "% reduction");
		
		return toReturn;
	}
	
	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{
	}
	
	public override void  applyOngoingEffect(GE_BaseHero inHero)
	{
		UnityEngine.Debug.Log("### DO HERE!");
	}
}
