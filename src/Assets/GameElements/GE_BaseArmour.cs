/*
 * Holds the inspector-set data for one armour piece: display name, icon and description,
 * per-damage-type multipliers, health bonus, cost settings, quality tier and up to three bonus
 * stats. Only the coin and gem overrides feed the cost methods here, and init and Update simply
 * defer to the base object.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_BaseArmour : MGBaseObject {

	protected bool _logValues = false;

	public List<MeshFilter> meshPieces;

	public string armourName = "unnamed_weapon";
	public string armourIconName = string.Empty;
	public string armourDescription = "it kills things.";
	public Material armourMaterial;
	public float physicalMultiplier = 1f;
	public float energyMultiplier = 1f;
	public float fireMultiplier = 1f;
	public float healthBonus = 0.1f;
	public float costAdjustment = 1f;
	public int coinCostOverride = -1;
	public int gemCostOverride = -1;
	public float gemCostFactor = 6f;
	public int qualityTier;

	[HideInInspector]
	public GE_BaseUnit armourOwner;

	public ENUM_armourBonusStat bonusStat1;
	public float bonusStat1_val = 0f;
	public string bonusStat1_descriptionOverride = string.Empty;

	public ENUM_armourBonusStat bonusStat2;
	public float bonusStat2_val = 0f;
	public string bonusStat2_descriptionOverride = string.Empty;

	public ENUM_armourBonusStat bonusStat3;
	public float bonusStat3_val = 0f;
	public string bonusStat3_descriptionOverride = string.Empty;

	public ENUM_armourClass armourClass;

	public GE_BaseArmour () {
		}

	override public void init()
	{
		base.init();
	}	

	public int calculateCoinCost()
	{
		//if armour is using override.
		if (coinCostOverride > -1)
			return coinCostOverride;

		Debug.LogWarning("no coin cost set for armour: " + armourName);

		return 0;
	}

	public int calculateGemCost()
	{
		// Same rule as the coin cost: -1 means unset, which logs a warning and returns 0.
		if (gemCostOverride > -1)
			return gemCostOverride;

		Debug.LogWarning("no gem cost set for armour: " + armourName);

		return 0;
	}

	override public void Update()
	{
		base.Update();
	}

}
