/// <summary>
/// Passive that scales the hero's weapon damage and splash area by rank-based factors once, in
/// applyInitialEffect. It has no ongoing effect, and the stat lists show the same bonuses as
/// percentages.
/// </summary>
public class GE_PassiveSkill_BombWhisperer : GE_BasePassiveSkill
{
    public GE_PassiveSkill_BombWhisperer()
	{
	}
	
	public override string getSkillDescription()
	{
		return "Increased damage & splash range helps you meet your kill quotas faster.";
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
		// Example: a damage constant of 0.05 at rank 4 gives 0.2, shown as "damage +20%".
		var bonusDMG = GE_GameConst.getSkillVal_bombWhispererDMG() * skillRank;
		var bonusAOE = GE_GameConst.getSkillVal_bombWhispererAOE() * skillRank;
		
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "damage +" + (bonusDMG * 100.0f) + "%");
		toReturn.Add( "splash +" + (bonusAOE * 100.0f) + "%");
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		var bonusDMG = GE_GameConst.getSkillVal_bombWhispererDMG() * (skillRank+1);
		var bonusAOE = GE_GameConst.getSkillVal_bombWhispererAOE() * (skillRank+1);
		
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "damage +" + (bonusDMG * 100.0f) + "%");
		toReturn.Add( "splash +" + (bonusAOE * 100.0f) + "%");
		
		return toReturn;
	}
	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{
		// The augment calls receive 1 plus the bonus, for example 1.2 in the 20% case. At rank 0
		// they receive 1.0.
		inHero.augmentWpnDamage(1.0f + (GE_GameConst.getSkillVal_bombWhispererDMG() * skillRank) );
		inHero.augmentWpnAOE(1.0f + (GE_GameConst.getSkillVal_bombWhispererAOE() * skillRank) );
	}
	
	public override void  applyOngoingEffect(GE_BaseHero inHero)
	{
	}
}
