/// <summary>
/// Passive that gives the hero a permanent Unstable affector at initial application. The stat lists
/// show a damage figure equal to a base value plus a per-rank increment.
/// </summary>
public class GE_PassiveSkill_Unstable : GE_BasePassiveSkill
{
	
	
    public GE_PassiveSkill_Unstable()
	{
	}
	

	
	
	public override string getSkillDescription()
	{
		return "With massive explosive damage when the Bombardier dies, it's not only their funeral - it's everyone's!";
	}
	
	public override int getMaxRank()
	{
		return 5;
	}
	
	public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
	{
		return 5;
	}
	
	
	
	public override System.Collections.Generic.List<string> getStatsListCurrent()
	{
		// Example: a base of 100 and an increment of 50 at rank 2 give "damage: 200".
		var damage = GE_GameConst.getSkillVal_unstable() + (GE_GameConst.getSkillVal_unstableInc() * skillRank);
		
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "damage: " + damage);
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		var damage = GE_GameConst.getSkillVal_unstable() + (GE_GameConst.getSkillVal_unstableInc() * (skillRank+1));
		
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "damage: " + damage);
		
		return toReturn;
	}
	
	
	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{
		var affector = new GE_UnitAffector_Unstable();
		// Setting autoExpire to false keeps the affector attached instead of letting it time out.
		// Each call adds another affector.
		affector.autoExpire=false;
		inHero.addAffector(affector);
	}
	
	
	public override void  applyOngoingEffect(GE_BaseHero inHero)
	{
	}
	
}
