/// <summary>
/// Passive with up to three ranks that sets the hero's repairGunChainLevel to the skill rank. The
/// stat lists show the ultramechanicAdditional constant times rank as the "chains to +" figure.
/// </summary>
public class GE_PassiveSkill_UltraMechanic : GE_BasePassiveSkill
{
    public GE_PassiveSkill_UltraMechanic()
	{
	}
	
	public override string getSkillDescription()
	{
		return "Fix multiple towers simultaneously with the handy dandy HEROCORP" + GE_GameData.TM + " Chain Repair Beam!";
	}
	
	public override int getMaxRank()
	{
		return 3;
	}
	
	public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
	{
		return 6;
	}
	
	public override System.Collections.Generic.List<string> getStatsListCurrent()
	{
		var bonusDist = GE_GameConst.getSkillVal_ultramechanicAdditional() * skillRank;
		
		var toReturn = new System.Collections.Generic.List<string>();
		// Example: a constant of 2 at rank 3 gives "chains to +6".
		toReturn.Add( "chains to +" + bonusDist );
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		var bonusDist = GE_GameConst.getSkillVal_ultramechanicAdditional() * (skillRank+1);
		
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "chains to +" + bonusDist );
		
		return toReturn;
	}
	
	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{
		// Assigns rather than adds, so applying the skill again leaves the same level.
		inHero.repairGunChainLevel = skillRank;
	}
	
	public override void  applyOngoingEffect(GE_BaseHero inHero)
	{
	}
	
}
