/// <summary>
/// Passive that raises the critical chance of a sniper-class weapon by the marksman constant per
/// rank, applied once. The stat lists show that bonus as a percentage.
/// </summary>
public class GE_PassiveSkill_Deadshot : GE_BasePassiveSkill
{
    public GE_PassiveSkill_Deadshot()
	{
	}
	
	public override string getSkillDescription()
	{
		return "Increased critical-hit chance while sniping, or as the kids are saying 'MOAR BOOM HEADSHOT'";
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
		// This figure is shown whatever the hero's weapon class, while the bonus itself applies
		// only to sniper weapons.
		var critBonus = GE_GameConst.getSkillVal_marksman() * skillRank * 100;
		
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "critical +" + critBonus + "%");
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		var critBonus = GE_GameConst.getSkillVal_marksman() * (skillRank+1)* 100;
		
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "critical +" + critBonus + "%");
		
		return toReturn;
	}
	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{
		// Adds to criticlChance rather than multiplying it: a constant of 0.02 at rank 5 adds 0.1.
		// Each call adds again.
		if(inHero.getWPN().weaponClass == ENUM_weaponClass.sniper)
			inHero.getWPN().criticlChance += GE_GameConst.getSkillVal_marksman() * skillRank;
	}
	
	public override void  applyOngoingEffect(GE_BaseHero inHero)
	{
	}
}
