/*
 * Radial health ring for the HQ. init stacks a fill sprite over an empty-ring sprite. Update finds
 * the HQ through the unit manager once one exists, then refills the ring only when the health
 * fraction changes.
 */
using UnityEngine;

public class UIO_HQHealthBar : UIO_BaseSelectableHUDElement {
	
	public GE_HeroCorpHQ hq;
	
	private float _healthDisplay;
	
	private UIO_FilledSprite _healthBar;
	
	private MGBaseObject _healthBarUnder;
	
	public GameObject dmgWarning;
	
	private float _healthWarningTimer = 0;
	
	public UIO_HQHealthBar()
	{
	}

	public override void init()
	{
		base.init();
		
		_healthBar = _parentSystem.createCustomSprite<UIO_FilledSprite>("gHQLogoHealth");
		_healthBar.transform.parent = this.transform;
		_healthBar.LPZ();
		_healthBar.lz = -20;
		_healthBar.Fill(UIO_FilledSprite.FillType.Radial360, 1.0f, true);
		
		_healthBarUnder = _parentSystem.createSpriteNamed("gHQLogoHealthEmpty");
		_healthBarUnder.transform.parent = _healthBar.transform;
		_healthBarUnder.LPZ();
		_healthBarUnder.lz = 10;
	}

	// Update is called once per frame
	public override void Update () {
		base.Update();
		
		// The HQ is looked up every frame until one exists; until then nothing is drawn.
		if(hq == null){
			hq = GE_SubSys_UnitManager.instance.getHQ();
			if(hq == null){
				return;
			}
		}
		
		float healthP = 0;
		if(hq != null)
		{
			healthP = hq.getHealthP();
		}else{
			_healthWarningTimer = 0.5f;
		}
		
		_healthWarningTimer -= MGTime.deltaP * 0.1f;
		if(_healthWarningTimer < 0){
			_healthWarningTimer = 0;
		}

		// Caching the last fraction avoids refilling the mesh every frame.
		if(_healthDisplay != healthP)
		{
			_healthBar.Fill(UIO_FilledSprite.FillType.Radial360, healthP, true);
			_healthDisplay = healthP;
			
		}
	}
}
