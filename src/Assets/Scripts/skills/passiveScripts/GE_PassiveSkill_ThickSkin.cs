/// <summary>
/// Passive with up to fifteen ranks that lowers the hero's physical damage multiplier by the
/// battleHardened constant per rank, once, with a 0.01 floor. The stat lists show the reduction as
/// a percentage.
/// </summary>
public class GE_PassiveSkill_ThickSkin : GE_BasePassiveSkill
{
	
	
    public GE_PassiveSkill_ThickSkin()
	{
	}
	

	
	public override string getSkillDescription()
	{
		return "Sticks and stones may break your bones but impact damage now hurts you less!";
	}
	
	public override int getMaxRank()
	{
		return 15;
	}
	
	public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
	{
		return 2;
	}
	
	public override System.Collections.Generic.List<string> getStatsListCurrent()
	{
		// Example: a constant of 0.04 at rank 15 gives 60, shown as "60% reduction".
		var reductionpercent = GE_GameConst.getSkillVal_battleHardened() * skillRank * 100.0f;
						
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( reductionpercent + "% reduction");
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		var reductionpercent = GE_GameConst.getSkillVal_battleHardened() * (skillRank+1) * 100.0f;
						
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( reductionpercent + "% reduction");
		
		return toReturn;
	}
	
	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{
		// Subtracts rather than multiplies, so a 0.6 reduction takes 1.0 down to 0.4. Each call
		// subtracts again.
		inHero.phys_dmg_multiplyer -= GE_GameConst.getSkillVal_battleHardened() * skillRank;
		if(inHero.phys_dmg_multiplyer < 0.01f)
			inHero.phys_dmg_multiplyer = 0.01f;
	}
	
	public override void  applyOngoingEffect(GE_BaseHero inHero)
	{
	}
	
	
}
