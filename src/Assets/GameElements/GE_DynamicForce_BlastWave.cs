/*
 * Plays an expanding ring effect that applies one of several effects to units as the ring reaches
 * them. The caller runs init and then setWaveType. setWaveType picks which unit groups can be hit
 * and tints the two ring meshes. Each Update grows the radius. It hits every remaining target
 * inside the ring once, moving it from the potential list to the affected list. It then scales and
 * spins the meshes, fades them near the end, and destroys the object once the radius passes
 * blastRadiusMax.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_DynamicForce_BlastWave : MGBaseObject {

	public enum ENUM_WaveType
	{
		energy,
		fire,
		shock,
		cripple,
		hack,
		shield,
		repairTowers,
		healHeroes,
		heroBerserk,
		enemyBerserk,
		teleport,
		antiReality
	}

	public ENUM_WaveType waveType;
	/// <summary>
	/// Units not yet reached by the ring; each entry is removed as soon as its effect is applied.
	/// </summary>
	private List<GE_BaseUnit> _potentialTargets;
	/// <summary>
	/// Every unit already hit, whether enemy, hero or tower, despite the name.
	/// </summary>
	private List<GE_BaseUnit> _affectedEnemies;

	public float effectDuration;
	public int effectRank = 1;
	public float crippleAmount;
	public float energyDMG;
	public float fireDMG;
	public float slowAmount;
	/// <summary>
	/// Grows every frame in Update; the ring starts at 100 rather than 0.
	/// </summary>
	private float _blastRadiusCurrent = 100f;
	public float blastRadiusMax = 1250.0f;


	public GameObject mainBlast;
	public GameObject subBlast;
	public MeshFilter mfMainBlast;
	public MeshFilter mfSubBlast;

	/// <summary>
	/// Multiplied into the mesh colours every frame once the ring passes 80% of its maximum size,
	/// so the colour shrinks geometrically toward black.
	/// </summary>
	private Color _fadeColor = new Color(0.9f, 0.9f, 0.9f, 1f);
	public GE_BaseUnit sourceUnit;

	/// <summary>
	/// Must run before setWaveType, since the target lists it creates are filled there.
	/// </summary>
	override public void init()
	{
		base.init();
		_affectedEnemies = new List<GE_BaseUnit>();
		_potentialTargets = new List<GE_BaseUnit>();

		if (mfMainBlast != null)
		{
			// Marks the meshes as dynamic because their vertex colours are rewritten on most
			// frames.
			mfMainBlast.mesh.MarkDynamic();
		}

		if (mfSubBlast != null)
		{
			mfSubBlast.mesh.MarkDynamic();
		}
	}

	/// <summary>
	/// Chooses the target groups from the unit manager for the given type and multiplies the mesh
	/// colours by a tint. Tinting multiplies the current colour, so a second call would darken the
	/// meshes further.
	/// </summary>
	public void setWaveType(ENUM_WaveType inWaveType)
	{
		List<GE_BaseUnit> targetSet = new List<GE_BaseUnit>();

		waveType = inWaveType;

		switch (waveType)
		{
			case ENUM_WaveType.cripple:
			{
				targetSet.AddRange(GE_SubSys_UnitManager.instance.getEnemies());

				if (mfMainBlast != null)
				{
					MGMeshUtil.multiplyMeshColor(mfMainBlast, OTTTDAssets.gcol_healthRed);
				}
				if (mfSubBlast != null)
				{
					MGMeshUtil.multiplyMeshColor(mfSubBlast, OTTTDAssets.gcol_healthRed);
				}
				break;
			}
			case ENUM_WaveType.antiReality:
			{
				targetSet.AddRange(GE_SubSys_UnitManager.instance.getEnemies());
				targetSet.AddRange(GE_SubSys_UnitManager.instance.getHeroes());
				targetSet.AddRange(GE_SubSys_UnitManager.instance.getTowers());

				if (mfMainBlast != null)
				{
					MGMeshUtil.multiplyMeshColor(mfMainBlast, OTTTDAssets.gcol_uiTeal);
				}
				if (mfSubBlast != null)
				{
					MGMeshUtil.multiplyMeshColor(mfSubBlast, OTTTDAssets.gcol_uiRed);
				}
				break;
			}
			// Hack collects enemies but leaves the meshes untinted.
			case ENUM_WaveType.hack:
			{
				targetSet.AddRange(GE_SubSys_UnitManager.instance.getEnemies());
				break;
			}
			case ENUM_WaveType.energy:
			{
				targetSet.AddRange(GE_SubSys_UnitManager.instance.getEnemies());
				if (mfMainBlast != null)
				{
					MGMeshUtil.multiplyMeshColor(mfMainBlast, OTTTDAssets.gcol_dmgEnergy);
				}
				if (mfSubBlast != null)
				{
					MGMeshUtil.multiplyMeshColor(mfSubBlast, OTTTDAssets.gcol_dmgEnergy);
				}
				break;
			}
			case ENUM_WaveType.fire:
			{
				targetSet.AddRange(GE_SubSys_UnitManager.instance.getEnemies());
				if (mfMainBlast != null)
				{
					MGMeshUtil.multiplyMeshColor(mfMainBlast, OTTTDAssets.gcol_dmgFire);
				}
				if (mfSubBlast != null)
				{
					MGMeshUtil.multiplyMeshColor(mfSubBlast, OTTTDAssets.gcol_dmgFire);
				}
				break;
			}
			case ENUM_WaveType.shield:
			{
				targetSet.AddRange(GE_SubSys_UnitManager.instance.getHeroes());
				targetSet.AddRange(GE_SubSys_UnitManager.instance.getTowers());

				if (mfMainBlast != null)
				{
					MGMeshUtil.multiplyMeshColor(mfMainBlast, new Color(0.7f, 0.7f, 0.7f, 1f));
				}
				if (mfSubBlast != null)
				{
					MGMeshUtil.multiplyMeshColor(mfSubBlast, new Color(0.7f, 0.7f, 0.7f, 1f));
				}
				break;
			}
			case ENUM_WaveType.healHeroes:
			{
				targetSet.AddRange(GE_SubSys_UnitManager.instance.getHeroes());

				if (mfMainBlast != null)
				{
					MGMeshUtil.multiplyMeshColor(mfMainBlast, OTTTDAssets.gcol_healthGreen);
				}
				if (mfSubBlast != null)
				{
					MGMeshUtil.multiplyMeshColor(mfSubBlast, OTTTDAssets.gcol_healthGreen);
				}
				break;
			}
			case ENUM_WaveType.heroBerserk:
			{
				targetSet.AddRange(GE_SubSys_UnitManager.instance.getHeroes());

				if (mfMainBlast != null)
				{
					MGMeshUtil.multiplyMeshColor(mfMainBlast, new Color(0.35f, 0.35f, 0.35f, 1f));
				}
				if (mfSubBlast != null)
				{
					MGMeshUtil.multiplyMeshColor(mfSubBlast, new Color(0.35f, 0.35f, 0.35f, 1f));
				}
				break;
			}
			case ENUM_WaveType.enemyBerserk:
			{
				targetSet.AddRange(GE_SubSys_UnitManager.instance.getEnemies());
				// Enemy berserk reuses the hero berserk path in Update, so enemies in range
				// receive the berserk affector; the meshes keep their colour.
				this.waveType = ENUM_WaveType.heroBerserk;
				break;
			}
			case ENUM_WaveType.repairTowers:
			{
				targetSet.AddRange(GE_SubSys_UnitManager.instance.getTowers());

				if (mfMainBlast != null)
				{
					MGMeshUtil.multiplyMeshColor(mfMainBlast, new Color(0.35f, 0.35f, 0.35f, 1f));
				}
				if (mfSubBlast != null)
				{
					MGMeshUtil.multiplyMeshColor(mfSubBlast, new Color(0.35f, 0.35f, 0.35f, 1f));
				}
				break;
			}
			case ENUM_WaveType.shock:
			{
				targetSet.AddRange(GE_SubSys_UnitManager.instance.getEnemies());

				if (mfMainBlast != null)
				{
					MGMeshUtil.multiplyMeshColor(mfMainBlast, OTTTDAssets.gcol_dmgEnergy);
				}
				if (mfSubBlast != null)
				{
					MGMeshUtil.multiplyMeshColor(mfSubBlast, OTTTDAssets.gcol_dmgEnergy);
				}
				break;
			}
			// Teleport has no case, so it logs this error and leaves the target list empty; the
			// ring still grows and destructs but affects nothing.
			default:
			{
				Debug.LogError("missing case rule for blast wave init waveType: " + waveType);
				break;
			}
		}

		// Null entries from the unit manager are dropped here so Update only tests real units.
		for (int i = 0; i < targetSet.Count; i++)
		{
			if (targetSet[i] != null)
			{
				_potentialTargets.Add(targetSet[i]);
			}
		}
	}

	/// <summary>
	/// Used by the anti-reality wave. Gives an enemy one random effect out of six slots, a living
	/// hero one of four, or an armed tower one of three. A unit of any other kind gets nothing.
	/// </summary>
	private void applyRandomEffect(GE_BaseUnit inUnit)
	{
		if (inUnit is GE_BaseEnemy)
		{
			// Cripple fills two of the six slots (0 and 5), so an enemy is crippled one time in
			// three.
			List<int> chanceList = new List<int>(new int[] {0,1,2,3,4,5});

			switch (MGTools.getRandomElementFromList<int>(chanceList))
			{
				case 0://cripple
				{
					inUnit.cripple(effectDuration, 0.1f);
					GE_SubSys_FXManager.instance.createExplosionAtLocation(inUnit.hitLoc.transform.position, 0.5f, OTTTDAssets.instance.mat_glowRed, OTTTDAssets.instance.fx_particleExplosionHorror);
					break;
				}
				case 1://energy
				{
					GE_SubSys_FXManager.instance.createExplosionAtLocation(inUnit.hitLoc.transform.position, 0.5f, OTTTDAssets.instance.mat_electro, OTTTDAssets.instance.fx_particleExplosionElectro);
					// Damage falls between 5000 and 20000 because Random.value runs from 0 to 1;
					// the same range is used for the physical and fire slots.
					inUnit.dealDamage(5000f + (Random.value * 15000f), GE_GameConst.dmgType.energy, null);
					break;
				}
				case 2://physical
				{
					GE_SubSys_FXManager.instance.createExplosionAtLocation(inUnit.hitLoc.transform.position, 0.5f, OTTTDAssets.instance.mat_impact, OTTTDAssets.instance.fx_particleExplosionImpact);
					inUnit.dealDamage(5000f + (Random.value * 15000f), GE_GameConst.dmgType.physical, null);
					break;
				}
				case 3://fire
				{
					GE_SubSys_FXManager.instance.createExplosionAtLocation(inUnit.hitLoc.transform.position, 0.5f, OTTTDAssets.instance.mat_fire, OTTTDAssets.instance.fx_particleExplosionFire);
					inUnit.dealDamage(5000f + (Random.value * 15000f), GE_GameConst.dmgType.fire, null);
					break;
				}
				case 4://freeze
				{
					inUnit.applySlow(0.1f, effectDuration);
					GE_SubSys_FXManager.instance.createExplosionAtLocation(inUnit.hitLoc.transform.position, 0.5f, OTTTDAssets.instance.mat_glowRed, OTTTDAssets.instance.fx_particleExplosionHorror);
					break;
				}
				case 5://cripple
				{
					inUnit.cripple(effectDuration, 0.1f);
					GE_SubSys_FXManager.instance.createExplosionAtLocation(inUnit.hitLoc.transform.position, 0.5f, OTTTDAssets.instance.mat_glowRed, OTTTDAssets.instance.fx_particleExplosionHorror);
					break;
				}
				default:
				break;
			}
		}

		if(inUnit is GE_BaseHero)
		{
			GE_BaseHero tempHero = inUnit as GE_BaseHero;
			// Dead heroes are skipped entirely.
			if(!tempHero.isDead)
			{
				//heal, berserk, shield, invisibility
				List<int> chanceList = new List<int>(new int[]{0,1,2,3});

				switch (MGTools.getRandomElementFromList<int>(chanceList))
				{
					case 0:
					{
						tempHero.heal(1f);
						break;
					}
					case 1:
					{
						GE_UnitAffector_Berserk tUA = new GE_UnitAffector_Berserk();
						tUA.effectLifespan = effectDuration;
						tUA.effectRank = 5;
						tempHero.addAffector(tUA);
						break;
					}
					case 2:
					{
						GE_UnitAffector_HCIBasicShield tUA = new GE_UnitAffector_HCIBasicShield();
						tUA.effectLifespan = effectDuration;
						tUA.effectRank = 5;
						tempHero.addAffector(tUA);
						break;
					}
					case 3:
					{
						tempHero.goInvisible(effectDuration);
						break;
					}
					default:
					break;
				}
			}
		}

		if(inUnit is GE_BaseTower)
		{
			GE_BaseTower tempTower = inUnit as GE_BaseTower;
			// Towers need an installation and a weapon to get any effect.
			if(tempTower.hasInstallation() && tempTower.getWPN() != null)
			{
				//repair, damage, shield
				List<int> chanceList = new List<int>(new int[]{0,1,2});

				switch (MGTools.getRandomElementFromList<int>(chanceList))
				{
					case 0:
					{
						tempTower.repair(1f, true);
						break;
					}
					case 1:
					{
						GE_UnitAffector_DMGBoost tUA = new GE_UnitAffector_DMGBoost();
						// Tower affectors use a fixed lifespan of 10 and rank 5 instead of
						// effectDuration and effectRank.
						tUA.effectLifespan = 10f;
						tUA.effectRank = 5;
						tempTower.addAffector(tUA);
						break;
					}
					case 2:
					{
						GE_UnitAffector_HCIBasicShield tUA = new GE_UnitAffector_HCIBasicShield();
						tUA.effectLifespan = 10f;
						tUA.effectRank = 5;
						tempTower.addAffector(tUA);
						break;
					}
					default:
					break;
				}
			}
		}
	}

	/// <summary>
	/// mainBlast and subBlast are used without null checks, so both must be assigned.
	/// </summary>
	override public void Update () {
		base.Update ();

		// The radius grows by 18 times MGTime.deltaP on each frame.
		this._blastRadiusCurrent += 18f * MGTime.deltaP;

		// Iterates backwards because hit targets are removed from the list inside the loop.
		for (int i = _potentialTargets.Count-1; i >= 0; i--)
		{
			if (_potentialTargets[i] != null)
			{
				// The check compares squared distance with half the squared radius, so a unit is
				// hit within about 0.707 of the radius. For example, at radius 1000 a unit 700
				// away is hit but one 710 away is not yet.
				if ((this.transform.position - _potentialTargets[i].transform.position).sqrMagnitude < (_blastRadiusCurrent * _blastRadiusCurrent / 2f))
				{
					switch (waveType)
					{
						case ENUM_WaveType.cripple:
						{
							// Cripple uses a fixed strength of 0.1 for effectDuration.
							_potentialTargets[i].cripple(this.effectDuration, 0.1f);
							break;
						}
						case ENUM_WaveType.antiReality:
						{
							this.applyRandomEffect(_potentialTargets[i]);
							break;
						}
						case ENUM_WaveType.hack:
						{
							_potentialTargets[i].hack(this.effectDuration);
							GE_SubSys_FXManager.instance.createExplosionAtLocation(_potentialTargets[i].hitLoc.transform.position, 0.5f, OTTTDAssets.instance.mat_glowRed, OTTTDAssets.instance.fx_particleExplosionHorror);
							break;
						}
						case ENUM_WaveType.energy:
						{
							_potentialTargets[i].dealDamage(this.energyDMG, GE_GameConst.dmgType.energy, null);
							break;
						}
						case ENUM_WaveType.fire:
						{
							_potentialTargets[i].dealDamage(this.fireDMG, GE_GameConst.dmgType.fire, null);
							break;
						}
						case ENUM_WaveType.shield:
						{
							// A shield is granted only to towers with an installation and a weapon
							// or to living heroes. Other units in range are still marked as
							// affected without receiving one.
							bool applyShield = false;

							GE_BaseTower tempTower = _potentialTargets[i] as GE_BaseTower;
							if (tempTower != null)
							{
								if (tempTower.hasInstallation() && tempTower.getWPN() != null)
								{
									applyShield = true;
								}
							}

							GE_BaseHero tempHero = _potentialTargets[i] as GE_BaseHero;
							if (tempHero != null)
							{
								if (!tempHero.isDead)
								{
									applyShield = true;
								}
							}

							if (applyShield)
							{
								GE_UnitAffector_HCIBasicShield tempShield = new GE_UnitAffector_HCIBasicShield();
								tempShield.effectLifespan = effectDuration;
								tempShield.effectRank = effectRank;
								_potentialTargets[i].addAffector(tempShield);
							}
							break;
						}
						case ENUM_WaveType.healHeroes:
						{
							Debug.Log("_potentialTargets[i]: " + _potentialTargets[i]);
							_potentialTargets[i].heal(1f);
							break;
						}
						case ENUM_WaveType.heroBerserk:
						{
							GE_UnitAffector_Berserk tempBK = new GE_UnitAffector_Berserk();
							tempBK.effectRank = effectRank;
							tempBK.effectLifespan = effectDuration;
							tempBK.effectRank = effectRank;
							_potentialTargets[i].addAffector(tempBK);
							break;
						}
						case ENUM_WaveType.repairTowers:
						{
							GE_BaseTower tempTower = _potentialTargets[i] as GE_BaseTower;
							// Only towers with an installation are repaired; others are still
							// counted as hit.
							if (tempTower != null && tempTower.hasInstallation())
							{
								tempTower.repair(1f, true);
							}
							break;
						}
						case ENUM_WaveType.shock:
						{
							// The lightning ray is drawn only when a source unit is set, but the
							// damage and slow below always apply.
							if (sourceUnit != null)
							{
								GE_SubSys_FXManager.instance.createXZLightningRay(sourceUnit.hitLoc.transform.position, _potentialTargets[i].hitLoc.transform.position, OTTTDAssets.gcol_dmgEnergy, 1, 12, 12f, MathLib.R22, 0f, 0f);
							}
							_potentialTargets[i].dealDamage(energyDMG, GE_GameConst.dmgType.energy, null);
							_potentialTargets[i].applySlow(0.1f, effectDuration);
							break;
						}
						default:
						{
							break;
						}
					}

					// Each unit is hit at most once, since it leaves the potential list as soon as
					// it is handled.
					_affectedEnemies.Add(_potentialTargets[i]);
					_potentialTargets.Remove(_potentialTargets[i]);
				}
			}
		}

		// With the default max of 1250 the fade starts once the radius passes 1000.
		if (this._blastRadiusCurrent > (0.8f * this.blastRadiusMax))
		{
			if (mfMainBlast != null)
			{
				MGMeshUtil.multiplyMeshColor(mfMainBlast, _fadeColor);
			}
			if (mfSubBlast != null)
			{
				MGMeshUtil.multiplyMeshColor(mfSubBlast, _fadeColor);
			}
		}

		// Mesh scale follows the radius divided by 25, so the default max radius of 1250 reaches a
		// scale of 50. The inner ring is 93% of that and spins the opposite way at half the speed.
		this.mainBlast.transform.localScale = Vector3.one * (this._blastRadiusCurrent / 25f);
		this.subBlast.transform.localScale = this.mainBlast.transform.localScale * 0.93f;

		this.mainBlast.transform.Rotate(new Vector3(0f, 4f * MGTime.deltaP, 0f));
		this.subBlast.transform.Rotate(new Vector3(0f, -2f * MGTime.deltaP, 0f));

		// The object destroys itself only after the radius exceeds blastRadiusMax.
		if (_blastRadiusCurrent > blastRadiusMax)
		{
			this.destruct();
		}
	}
}
