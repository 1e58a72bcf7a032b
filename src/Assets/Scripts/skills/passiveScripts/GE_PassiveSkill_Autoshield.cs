/// <summary>
/// Passive that puts a basic shield affector on the hero when health falls below 25%, then waits a
/// reload period before it can do so again. applyOngoingEffect adds MGTime.deltaTime to
/// timeSinceAutoShield and checks health only after that timer passes autoShieldReloadTime.
/// </summary>
public class GE_PassiveSkill_Autoshield : GE_BasePassiveSkill
{
	
    public float timeSinceAutoShield;
    public float autoShieldReloadTime = 120; //the time between autoshield triggering
	
	
    public GE_PassiveSkill_Autoshield()
	{
	}

	
	
	
	public override string getSkillDescription()
	{
		return "You get a free shield when you are on less than 25% health. Thanks, HEROCORP" + GE_GameData.TM + " Employee Insurance!";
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
		var duration = GE_GameConst.getSkillVal_autoShieldDeployDuration() + (GE_GameConst.getSkillVal_autoShieldDeployDurationInc() * skillRank);
		
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "duration " + (duration));
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		var duration = GE_GameConst.getSkillVal_autoShieldDeployDuration() + (GE_GameConst.getSkillVal_autoShieldDeployDurationInc() * (skillRank+1));
		
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( "duration " + (duration));
		
		return toReturn;
	}
	
	
	public override void  applyInitialEffect(GE_BaseHero inHero)
	{
		// Starting the timer at the reload time means the first ongoing call after health drops
		// below 25% can deploy a shield with no initial wait.
		timeSinceAutoShield = autoShieldReloadTime;
	
		hasOnGoingEffect = true;
	}
	
	public override void  applyOngoingEffect(GE_BaseHero inHero)
	{
		timeSinceAutoShield += MGTime.deltaTime;
		// The timer keeps running while health is high and resets only when a shield deploys. For
		// example, dropping to 20% health after a long healthy spell shields the hero at once.
		if(timeSinceAutoShield > autoShieldReloadTime)
		{
			if(inHero.getHealthP() < 0.25f)
			{
				timeSinceAutoShield = 0;
				
				var affector = new GE_UnitAffector_HCIBasicShield();
				affector.effectLifespan = GE_GameConst.getSkillVal_autoShieldDeployDuration() + (GE_GameConst.getSkillVal_autoShieldDeployDurationInc() * skillRank);
				affector.effectRank = skillRank;
				inHero.addAffector(affector);
			}
		
		
		}
	}
}
