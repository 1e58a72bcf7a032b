/// <summary>
/// Passive that passes the pointBlank constant times rank to the hero's setPointBlankBonusOnWeapon
/// once, at initial application. The stat lists show that product as a percentage labelled as
/// damage.
/// </summary>
public class GE_PassiveSkill_PointBlank : GE_BasePassiveSkill
{
		
    public GE_PassiveSkill_PointBlank()
	{
	}

	public override string getSkillDescription()
	{
		return "Going toe-to-toe with you turns enemies into total wusses. Targeted units deal less damage.";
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
		// Example: a constant of 0.06 at rank 5 gives 0.3, shown as 30%.
		var reductionPercentage = GE_GameConst.getSkillVal_pointBlank() * skillRank * 100;
						
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "damage +" + reductionPercentage + "%");
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		var reductionPercentage = GE_GameConst.getSkillVal_pointBlank() * (skillRank+1) * 100;
						
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "damage +" + reductionPercentage + "%");
		
		return toReturn;
	}
	
	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{
		// The bonus is passed as a fraction, not a percentage, and rank 0 passes 0.
		inHero.setPointBlankBonusOnWeapon(GE_GameConst.getSkillVal_pointBlank() * skillRank);
	}
	
	public override void  applyOngoingEffect(GE_BaseHero inHero)
	{
	}
}
