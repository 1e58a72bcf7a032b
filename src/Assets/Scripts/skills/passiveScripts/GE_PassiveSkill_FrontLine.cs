/// <summary>
/// Passive that attaches a permanent FrontLine affector to the hero. The affector carries a damage
/// reduction equal to the frontLine constant times rank, and the stat lists show that product as a
/// percentage.
/// </summary>
public class GE_PassiveSkill_FrontLine : GE_BasePassiveSkill
{
	
    public GE_PassiveSkill_FrontLine()
	{
	}
	
	public override string getSkillDescription()
	{
		return "Allows soldier to take less damage from currently targeted enemy.";
	}
	
	public override int getMaxRank()
	{
		return 10;
	}
	
	public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
	{
		return 2;
	}
	
	
	public override System.Collections.Generic.List<string> getStatsListCurrent()
	{
		var reductionAmount = GE_GameConst.getSkillVal_frontLine() * skillRank * 100.0f;
						
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( reductionAmount + "% reduction");
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		var reductionAmount = GE_GameConst.getSkillVal_frontLine() * (skillRank+1) * 100.0f;
						
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( reductionAmount + "% reduction");
		
		return toReturn;
	}
	
	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{ 
		var affector = new GE_UnitAffector_FrontLine();
		affector.dmgReduction = GE_GameConst.getSkillVal_frontLine() * skillRank;
		// The reduction is clamped to the range 0 to 1, so a constant of 0.12 at rank 10 gives 1.2
		// and is stored as 1.
		if(affector.dmgReduction > 1)
			affector.dmgReduction = 1;
		if(affector.dmgReduction < 0)
			affector.dmgReduction = 0;
		// Setting autoExpire to false keeps the affector on the hero instead of letting it time
		// out.
		affector.autoExpire = false;
		
		inHero.addAffector(affector);
	 }
	
	public override void  applyOngoingEffect(GE_BaseHero inHero)
	{
	}
}
