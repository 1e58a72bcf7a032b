/*
 * Base class for passive skills and active abilities. It holds a name and rank plus virtual
 * defaults that subclasses override: description, max rank 5, cost 1 and two-line stat lists.
 * getIsActive returns false here, while GE_BaseActiveAbility overrides it to return true.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GE_HeroSkill {
	public enum ENUM_SkillType : int
	{
		passive = 0,
		active,
	}

	public string skillName = string.Empty;
	public int skillRank = 0;

	//--------------------------------------------------------------------------------------
	public virtual bool getIsActive()
	{
		return false;
	}

	public virtual string getSkillIcon()
	{
		// The icon name capitalises the first letter of skillName, so "berserk" becomes
		// "gSkillIconBerserk". An empty name throws on index 0.
		return "gSkillIcon" + char.ToUpper (skillName [0]) + skillName.Substring (1);
	}

	public virtual string getSkillDescription()
	{
		return "### description missing";
	}

	public virtual string getDisplayName()
	{
		return MGTools.ToUpperFromCamelCase (skillName);
	}

	public virtual int getMaxRank()
	{
		return 5;
	}

	public virtual int getSkillCost(GE_HeroDataFile.ENUM_HeroClass heroClass)
	{
		return 1;
	}

	public virtual List<string> getStatsListCurrent()
	{
		// Two empty entries keep the list the same length as the two-stat lists that subclasses
		// return.
		List<string> retList = new List<string>();
		retList.Add (string.Empty);
		retList.Add (string.Empty);

		return retList;
	}

	public virtual List<string> getStatsListNext()
	{
		List<string> retList = new List<string>();
		retList.Add (string.Empty);
		retList.Add (string.Empty);

		return retList;
	}
}
