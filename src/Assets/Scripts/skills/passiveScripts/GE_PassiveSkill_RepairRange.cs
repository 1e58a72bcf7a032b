/// <summary>
/// Passive that widens the hero's repair radius by passing 1 plus the repairGunRangeExtend constant
/// times rank to augmentRepairRadius once. The stat lists show the added percentage.
/// </summary>
public class GE_PassiveSkill_RepairRange : GE_BasePassiveSkill
{
	
    public GE_PassiveSkill_RepairRange()
	{
	}
	
	public override string getSkillDescription()
	{
		return "Save the walk - you can now repair towers from further away";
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
		var repairRange = GE_GameConst.getSkillVal_repairGunRangeExtend() * skillRank;
		
		var toReturn = new System.Collections.Generic.List<string>();
		// Example: a constant of 0.05 at rank 20 gives 1.0. That is shown as "range +100%" and
		// means a factor of 2 is passed to augmentRepairRadius.
		toReturn.Add( "range +" + (repairRange * 100.0f) + "%");
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		var repairRange = GE_GameConst.getSkillVal_repairGunRangeExtend() * (skillRank+1);
		
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "range +" + (repairRange * 100.0f) + "%");
		
		return toReturn;
	}

	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{
		inHero.augmentRepairRadius(1.0f + (GE_GameConst.getSkillVal_repairGunRangeExtend() * skillRank ));
	}
	
	public override void  applyOngoingEffect(GE_BaseHero inHero)
	{
	}
	
}
