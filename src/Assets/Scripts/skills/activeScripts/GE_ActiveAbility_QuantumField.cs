/// <summary>
/// Targeted active ability that spawns a quantum constant field, owned by the casting hero, at a
/// chosen map location. init sets up targeting and the cooldown, and executeActiveEffect runs the
/// base behaviour before creating and configuring the field. The two stats methods use the same
/// lifespan and damage formulas for the current rank and for the next rank.
/// </summary>
public class GE_ActiveAbility_QuantumField : GE_BaseActiveAbility
{
	
	
    public GE_ActiveAbility_QuantumField()
	{
	}
	

	
	
	
    public override string getSkillDescription()
	{
		return "There's an energy damage party and everyone within range is invited.";
	}
	
	public override int getMaxRank()
	{
		return 3;
	}
	
	public override int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
	{
		return 9;
	}
	
	public override System.Collections.Generic.List<string> getStatsListCurrent()
	{
		// Lifespan is the base value plus the per-rank increment times skillRank. Unlike in
		// executeActiveEffect, the hero's skillDurationModifier is not applied to this displayed
		// figure.
		var fieldLifespan = GE_GameConst.getSkillVal_quantumFieldLifespan() + (GE_GameConst.getSkillVal_quantumFieldLifespanInc() * skillRank);
		var dmg = GE_GameConst.getSkillVal_quantumFieldDMG() + ( skillRank * GE_GameConst.getSkillVal_quantumFieldDMGInc());
		
		var toReturn = new System.Collections.Generic.List<string>();
		// The damage value is multiplied by 60 before it is labelled per second.
		toReturn.Add( (dmg * 60.0f) + " damage/sec");
		toReturn.Add("duration: " + fieldLifespan);
		
		return toReturn;
	}
	
	public override System.Collections.Generic.List<string> getStatsListNext()
	{
		var fieldLifespan = GE_GameConst.getSkillVal_quantumFieldLifespan() + (GE_GameConst.getSkillVal_quantumFieldLifespanInc() * (skillRank+1));
		var dmg = GE_GameConst.getSkillVal_quantumFieldDMG() + ( (skillRank+1) * GE_GameConst.getSkillVal_quantumFieldDMGInc());
		
		var toReturn = new System.Collections.Generic.List<string>();
		toReturn.Add( (dmg * 60.0f) + " damage/sec");
		toReturn.Add("duration: " + fieldLifespan);
		
		return toReturn;
	}
    public override void  init()
	{
		base.init();
		requiresTarget = true;
		preppedDescription = "Quantum Field --- select location";
		
		requiresTarget = true;
		
		cooloffDuration = 320;
	}
	
	
	public override void  executeActiveEffect(UnityEngine.Vector3 inLocation, UnityEngine.Vector3 screenPosition)
	{
		base.executeActiveEffect(inLocation, screenPosition);
		
		var effect = GE_GameMap.instance.spawnConstantFieldAtLocation(inLocation, heroUnit, GE_DynamicForce_ConstantField.ENUM_FieldType.quantum);
		// Example: with a base lifespan of 5, an increment of 1, rank 2 and a
		// skillDurationModifier of 1.5, the field lives (5 + 2) * 1.5 = 10.5.
		effect.lifeSpan = ( (GE_GameConst.getSkillVal_quantumFieldLifespan() + (GE_GameConst.getSkillVal_quantumFieldLifespanInc() * skillRank)) * heroUnit.skillDurationModifier);
		effect.fieldRank = skillRank;		
	}
	
}
