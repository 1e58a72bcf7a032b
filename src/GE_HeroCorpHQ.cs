/*
 * The headquarters unit carries no weapon, shows its health on a quarter radial sprite pair, and
 * does not destruct on death. dealDamage flashes the gameplay screen's HQ damage indicator, and
 * when dmgDampen is below 1 and health is under 80% it scales incoming damage by dmgDampen.
 * killUnit hides the base and top renderers, plays effects and removes the linked hqTower. After
 * that, Update keeps spawning fire explosions around the wreck.
 */
using UnityEngine;
using OT;

public class GE_HeroCorpHQ : GE_BaseUnit
{
	private float _deadTimer;
	
	public GameObject baseObj;
	public GameObject topObj;
	
	public GameObject towerLoc;
	private bool _activatedHealthBar;
	
	[HideInInspector]
	public GE_BaseTower hqTower;
	
	public float dmgDampen = 1;
	
	public override void init ()
	{
		base.init ();
		
		_healthBarOffset = new Vector3(0, 1, -110);
		createHealthBar();
		
		UnitName = "Herocorp HQ";
		
		canMove = true;
		
		_destructOnDeath = false;
	}
	
	public override void installDefaultWeapon ()
	{
		// don't install a weapon
	}
	
	public override void dealDamage (float dmg, GE_GameConst.dmgType dType, GE_BaseUnit inSourceUnit)
	{
		if(!_isDead)
		{
			UI_Screen_Gameplay.instance.flashHQDamage();
			
			// Example: dmgDampen 0.5 at 70% health turns 100 damage into 50; at 90% health the
			// full 100 applies.
			if(dmgDampen < 1)
			{
				if(getHealthP() < 0.8f)
				{
					dmg *= dmgDampen;
				}
			}
			
			base.dealDamage (dmg, dType, inSourceUnit);
		}
	}
	
	public override void killUnit (GE_BaseUnit inKilledBy = null)
	{
		// Does not call the base killUnit, so it sets _isDead itself; this guard makes repeated
		// kills do nothing.
		if(_isDead) return;
		
		Debug.Log (" >>> HQ died");
		
		_isDead = true;
		GE_SubSys_FXManager.instance.createShrapExplosionAt(transform.position + new Vector3(0, 11, 0), 33, 3, ENUM_gibType.pinata, Vector3.zero, true, false, false, false);
		GE_SubSys_FXManager.instance.createExplosionAtLocation(transform.position + new Vector3(MathLib.rsplit * 100, MathLib.rsplit * 50, MathLib.rsplit * 100), 2.0f, OTTTDAssets.instance.mat_fire, OTTTDAssets.instance.fx_particleExplosionFire);
		
		MGSoundManager.instance.playSoundByName("hqdeath", false, 0.75f, false);
		baseObj.renderer.enabled = false;
		topObj.renderer.enabled = false;
		
		if(hqTower != null)
		{
			hqTower.destruct();
			hqTower = null;
		}
	}
	
	protected override void createHealthBar ()
	{
		// Returns early if a bar exists, so repeated calls build only one.
		if(_healthBar != null) return;
		
		_healthBar = _parentSystem.createCustomSprite<UIO_FilledSprite>("gRadialProgressQuarter");
		_healthBar.Fill(UIO_FilledSprite.FillType.Horizontal, 1.0f,false);
		
		_healthBarUnder = _parentSystem.createCustomSprite<UIO_FilledSprite>("gRadialProgressQuarterEmpty");
		_healthBarUnder.Fill(UIO_FilledSprite.FillType.Horizontal, 0.0f,false);
		// The empty sprite is parented to the filled one so it follows it.
		_healthBarUnder.transform.parent = _healthBar.transform;
		_healthBarUnder.LPZ();
		
		_healthBar.transform.parent = transform;
		_healthBar.transform.rotation = Quaternion.Euler(new Vector3(90, 180, 0));
		_healthBar.transform.localScale = Vector3.one * 1.2f;
		
		_healthBarUpdateOverride = false;
	}
	
	protected override void updateHealthBar ()
	{
		// The under sprite shows the complement: at 0.3 health the bar fills 0.3 and the under
		// sprite 0.7.
		if(_healthBar.FillAmount != getHealthP())
		{
			_healthBar.Fill(UIO_FilledSprite.FillType.Horizontal, getHealthP(), true);
			_healthBarUnder.Fill(UIO_FilledSprite.FillType.Horizontal, 1 - getHealthP(), false);
		}
		
		_healthBar.transform.position = transform.position + _healthBarOffset;
	}
	
	public override void Update ()
	{
		base.Update ();
		
		if(!_activatedHealthBar)
		{
			UI_Screen_Gameplay.instance.activateHQHealthBar();
			_activatedHealthBar = true;
		}
		
		if(_isDead)
		{
			// Scaling by 60 counts in 60ths of a second, so a threshold of 30 fires an explosion
			// about every half second.
			_deadTimer += MGTime.deltaTime * 60;
			
			if(_deadTimer > 30)
			{
				_deadTimer = 0;
				GE_SubSys_FXManager.instance.createExplosionAtLocation(transform.position + new Vector3(MathLib.rsplit * 250, MathLib.rsplit * 50, MathLib.rsplit * 250), 1.0f, OTTTDAssets.instance.mat_fire, OTTTDAssets.instance.fx_particleExplosionFire);

			}
		}
	}
}
