/// <summary>
/// Passive that sets the hero's repairGunMedicLevel to the skill rank. The stat lists show a heal
/// rate per second derived from a base value plus a per-rank increment.
/// </summary>
public class GE_PassiveSkill_FieldMedic : GE_BasePassiveSkill
{
	
    public GE_PassiveSkill_FieldMedic()
	{
	}
	
	public override string getSkillDescription()
	{
		return "Spread the Love by healing nearby soldiers.";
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
		var healPrecent = GE_GameConst.getAbilityVal_fieldMedicHealPBase() + (GE_GameConst.getAbilityVal_fieldMedicHealPRankInc() * skillRank);
		
		var toReturn = new System.Collections.Generic.List<string>();
		// The fraction is multiplied by 60 and by 100, then truncated to an int. For example,
		// 0.00055 gives 3.3, shown as "heal 3%/sec".
		toReturn.Add( "heal " + (int) (healPrecent * 60.0f * 100.0f) + "%/sec");
		
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		var healPrecent = GE_GameConst.getAbilityVal_fieldMedicHealPBase() + (GE_GameConst.getAbilityVal_fieldMedicHealPRankInc() * (skillRank+1));
		
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "heal " + (int) (healPrecent * 60.0f * 100.0f) + "%/sec");
		
		
		return toReturn;
	}
	
	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{
		// Assigns rather than adds, so applying the skill again leaves the same level.
		inHero.repairGunMedicLevel = skillRank;
	}
	
	public override void  applyOngoingEffect(GE_BaseHero inHero)
	{
	}
}
