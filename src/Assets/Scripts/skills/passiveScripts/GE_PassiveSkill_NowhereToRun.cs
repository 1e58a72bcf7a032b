/// <summary>
/// Passive that raises the hero's damage while its aggression target is slowed. applyInitialEffect
/// turns on the ongoing flag. Each applyOngoingEffect call adds a base value plus a per-rank
/// increment to arbitraryDynamicDMGBonusMultipier, but only when the target exists and has a slow
/// effect.
/// </summary>
public class GE_PassiveSkill_NowhereToRun : GE_BasePassiveSkill
{

	
    public GE_PassiveSkill_NowhereToRun()
	{
	}
	
	public override string getSkillDescription()
	{
		return "Teach your enemies not to dawdle. You deal extra damage when they are slowed.";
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
		// Example: a base of 0.1 and an increment of 0.05 at rank 2 give 0.2, shown as "damage
		// +20%".
		var reductionPercentage = (GE_GameConst.getSkillVal_nowhereToRun() + (skillRank * GE_GameConst.getSkillVal_nowhereToRunInc()));
			
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "damage +" + reductionPercentage * 100 + "%");
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		var reductionPercentage = (GE_GameConst.getSkillVal_nowhereToRun() + ((skillRank+1) * GE_GameConst.getSkillVal_nowhereToRunInc()));
			
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "damage +" + reductionPercentage * 100 + "%");
		
		return toReturn;
	}
	
	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{
		hasOnGoingEffect = true;
	}

	public override void applyOngoingEffect(GE_BaseHero inHero)
	{
		// The null check runs first, so hasSlowEffect is never called on a missing target.
		if(inHero.getAggressionTarget() != null && inHero.getAggressionTarget().hasSlowEffect())
			inHero.arbitraryDynamicDMGBonusMultipier += GE_GameConst.getSkillVal_nowhereToRun() + (skillRank * GE_GameConst.getSkillVal_nowhereToRunInc());
	}
}
