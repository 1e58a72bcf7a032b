/// <summary>
/// Passive that lowers the hero's fire damage multiplier by the fireProof constant per rank, once,
/// with a floor. The stat lists show the reduction as a percentage.
/// </summary>
public class GE_PassiveSkill_Fireproof : GE_BasePassiveSkill
{

    public GE_PassiveSkill_Fireproof()
	{
	}
	
	public override string getSkillDescription()
	{
		return "Not technically \"fire proof\" but reduces the amount of fire damage taken enough for our lawyers to approve it.";
	}
	
	public override int getMaxRank()
	{
		return 5;
	}
	
	public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
	{
		return 2;
	}
	
	
	public override System.Collections.Generic.List<string> getStatsListCurrent()
	{
		var reductionAmount = GE_GameConst.getSkillVal_fireProof() * skillRank * 100.0f;
						
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( reductionAmount + "% reduction");
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		var reductionAmount = GE_GameConst.getSkillVal_fireProof() * (skillRank+1) * 100.0f;
						
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( reductionAmount + "% reduction");
		
		return toReturn;
	}
	
	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{
		// Example: starting from 1.0 with a constant of 0.1 at rank 5, the multiplier becomes 0.5.
		// Each call subtracts again.
		inHero.fire_dmg_multiplyer -= GE_GameConst.getSkillVal_fireProof() * skillRank;
		// The 0.01 floor keeps the multiplier positive even when the reduction is larger than the
		// multiplier.
		if(inHero.fire_dmg_multiplyer < 0.01f)
			inHero.fire_dmg_multiplyer = 0.01f;
	}
	
	public override void  applyOngoingEffect(GE_BaseHero inHero)
	{
	}
}
