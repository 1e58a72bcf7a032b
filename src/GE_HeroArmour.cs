/*
 * Describes one piece of hero armour and converts it to and from a comma-separated line of prefab
 * name, unique ID, class number and owner. Bonus effects are kept as two parallel lists, ID and
 * strength at the same index, and are left out of the serialized form.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GE_HeroArmour {
	public string armourName = string.Empty;
	public string prefabName = string.Empty;
	public int uniqueID = -1;
	public ENUM_armourClass armourClass;
	public string owner = string.Empty;

	public List<int> bonusEffects;
	public List<int> bonusEffectStrengths;

	//----------------------------------------------------------------
	public void addBonusEffect(int effectID, int effectStrength) {
		// Both lists are created on first use and grow by one entry each per call, so index i of
		// each list describes the same effect.
		if(bonusEffects == null) {
			bonusEffects = new List<int>();
		}
		if(bonusEffectStrengths == null) {
			bonusEffectStrengths = new List<int>();
		}
		bonusEffects.Add(effectID);
		bonusEffectStrengths.Add(effectStrength);
	}
	//----------------------------------------------------------------

	public string serialize() {
		string returnString = string.Empty;
		returnString += prefabName;

		returnString +=","+uniqueID;
		// The class is written as its integer value; Enum.Parse accepts numeric strings, so
		// deserializeData can read it back.
		returnString +=","+((int)armourClass);
		returnString+=","+owner;

		return returnString;
	}

	public void deserializeData(string inData) {
		string[] inItemDataSplit = inData.Split(',');

		// Fields missing from the end of the input keep their current values, and the first field
		// fills both prefabName and armourName.
		if (inItemDataSplit.Length > 0)
		{
			prefabName = inItemDataSplit [0];
			armourName = inItemDataSplit [0];
		}
		if (inItemDataSplit.Length > 1)
		{
			uniqueID = int.Parse (inItemDataSplit [1]);
		}
		if (inItemDataSplit.Length > 2)
		{
			armourClass = (ENUM_armourClass)System.Enum.Parse (typeof(ENUM_armourClass), inItemDataSplit [2]);
		}
		if (inItemDataSplit.Length > 3)
		{
			owner = inItemDataSplit [3];
		}
	}
}
