/// <summary>
/// Single-rank passive costing twelve points that keeps the hero's current aggression target
/// marked. applyInitialEffect turns on the ongoing flag, and each applyOngoingEffect call adds a
/// mark affector with a 0.5 lifespan to that target.
/// </summary>
public class GE_PassiveSkill_Automark : GE_BasePassiveSkill
{
	
    public GE_PassiveSkill_Automark()
	{
	}
	
	
	public override string getSkillDescription()
	{
		return "Auto Mark saves you valuable killing time by automatically marking targeted enemies for rocket-based destruction.";
	}
	
	public override int getMaxRank()
	{
		return 1;
	}
	
	public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
	{
		return 12;
	}
	
	public override System.Collections.Generic.List<string> getStatsListCurrent()
	{
		// Returns null rather than an empty list, so callers must handle null.
		return null;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		return null;
	}
	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{
		hasOnGoingEffect = true;
	}
	
	public override void  applyOngoingEffect(GE_BaseHero inHero)
	{
		// Does nothing when the hero has no target.
		if(inHero.getAggressionTarget() != null)
		{
			var affector = new GE_UnitAffector_Mark();
			affector.effectLifespan = 0.5f;
			
			inHero.getAggressionTarget().addAffector(affector);
		}
	}
}
