/// <summary>
/// Passive that lowers the hero's targettableSqrRangeExtendModifier once, at initial application.
/// The stat lists show the sneak constant times rank as a distance reduction.
/// </summary>
public class GE_PassiveSkill_Sneak : GE_BasePassiveSkill
{
	
    public GE_PassiveSkill_Sneak()
	{
	}
	
	
	
	public override string getSkillDescription()
	{
		return "All of your enemies' contact lenses fell out and now they have to get closer before they start attacking.";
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
		var distanceReduction = GE_GameConst.getSkillVal_sneak() * skillRank;
		
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "distance -" + distanceReduction);
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		var distanceReduction = GE_GameConst.getSkillVal_sneak() * (skillRank+1);
		
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "distance -" + distanceReduction);
		
		return toReturn;
	}
	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{
		// The subtracted amount is the constant squared times rank. With a constant of 2 at rank
		// 3, it subtracts 12 while the stat list shows 6.
		inHero.targettableSqrRangeExtendModifier -= GE_GameConst.getSkillVal_sneak() * GE_GameConst.getSkillVal_sneak() * skillRank;
	}
	
	public override void  applyOngoingEffect(GE_BaseHero inHero)
	{
	}
	
}
