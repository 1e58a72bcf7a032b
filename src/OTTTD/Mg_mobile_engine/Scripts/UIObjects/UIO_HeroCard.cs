/*
 * Side card for a hero in the HUD: a framed portrait, a radial health ring and two ability cards.
 * init builds the ring and sets the frame's starting colour. setFrame must run before Update and
 * the flash methods, because they colour the side frame. Each Update picks a frame colour from the
 * selection state, blends it toward red by a decaying warning timer, and refills the ring only
 * when the hero's health fraction changes.
 */
using UnityEngine;

public class UIO_HeroCard : UIO_BaseSelectableHUDElement
{
	
	public GE_BaseHero heroUnit;
	
	public UIO_FilledSprite _healthBar;

	public MGBaseObject _sideFrame;
	
	public MGBaseObject heroPortraitsprite;
	
	public UIO_ActiveAbilityCard abilityCardA;
	public UIO_ActiveAbilityCard abilityCardB;
	
	public stackPosition cardPosition;
	public enum stackPosition{
		top = 0,
		middle = 1,
		bottom = 2,
	}
	
	public float abilityPlacementShift;
	
	public GameObject healthBGRing;
	
	public GameObject dmgWarning;
	private float _healthDisplay;
	
	private MGBaseObject _healthBarUnder;
	
	public GameObject portraitGraphicContainer;
	
	private Color _frameColorTarget = Color.white;
	
	private Color _frameColorCurrent = Color.white;
	
	/// <summary>
	/// A value of 1 gives a fully red frame and 0 gives the plain target colour. Update lowers it
	/// by MGTime.deltaP * 0.1 each frame.
	/// </summary>
	private float _healthWarningTimer = 0.0f;
	
	public UIO_HeroCard()
	{
		
	}

	public override void init()
	{
		base.init();
		
		dmgWarning.SetActive(false);
		
		_healthBar = _parentSystem.createCustomSprite<UIO_FilledSprite>("gHQLogoHealth");
		_healthBar.transform.parent = this.transform;
		_healthBar.LPZ();
		_healthBar.lz = -20;
		_healthBar.Fill(UIO_FilledSprite.FillType.Radial360, 1.0f, true);
		
		_healthBarUnder = _parentSystem.createSpriteNamed("gHQLogoHealthEmpty");
		_healthBarUnder.transform.parent = _healthBar.transform;
		_healthBarUnder.LPZ();
		_healthBarUnder.lz = 10;
		
		_healthBar.transform.localScale = Vector3.one * 0.8f;
		
		MGMeshUtil.setMeshColorOnGameObject(dmgWarning, new Color(0.85f, 0.1f, 0.1f, 0.8f));
		
		_frameColorCurrent = OTTTDAssets.gcol_btnTextLabelDarkBlue;
		_frameColorTarget = _frameColorCurrent;
	}

	/// <summary>
	/// Height comes from the side frame once setFrame has created it; otherwise it comes from
	/// boundsObj, which must then be set. baseH follows the same rule.
	/// </summary>
	public override float h
	{
		get
		{
			if(_sideFrame != null)
			{
				return _sideFrame.h;
			}
			else
			{
				return this.boundsObj.renderer.bounds.size.y;
			}
		}
	}
	
	public override float baseH
	{
		get
		{
			if(_sideFrame != null)
			{
				return _sideFrame.h;
			}
			else
			{
				return this.boundsObj.renderer.bounds.size.y;
			}
		}
	}

	/// <summary>
	/// Left empty, so setSelected and setDeselected change only the selected flag, not mesh
	/// colours.
	/// </summary>
	protected override void setColor(Color inColor)
	{
	}
	
	public void setDead()
	{
		if(abilityCardA != null)
		{
			if(abilityCardA.effectIcon != null)
			{
				abilityCardA.effectIcon.gameObject.SetActive(false);
			}
		}
		
		if(abilityCardB != null)
		{
			if(abilityCardB.effectIcon != null)
			{
				abilityCardB.effectIcon.gameObject.SetActive(false);
			}
		}
		
		_healthBar.Fill(UIO_FilledSprite.FillType.Radial360, 0, true);
		_healthBar.gameObject.SetActive(false);
	}
	
    public void setFrame()
    {
        _sideFrame = _uiScreen.createSpriteNamed("gHeroSideFrame");
        _sideFrame.transform.parent = this.transform;
        _sideFrame.LPZ();
        _sideFrame.lz = 1;

        MGMeshUtil.setMeshColorOnGameObject(_sideFrame.gameObject, OTTTDAssets.gcol_btnTextLabelDarkBlue);

        if (heroPortraitsprite != null)
        {
            // For example, frame h2 100 and portrait h2 40 give ly 55.
            _sideFrame.ly = _sideFrame.h2 - heroPortraitsprite.h2 - 5;
        }
    }
	
	/// <summary>
	/// Both flashes set the timer to 1. The colour set here lasts only until the next Update, which
	/// then fades the frame back from full red.
	/// </summary>
	public void warningFlash()
	{
		MGMeshUtil.setMeshColorOnGameObject(_sideFrame.gameObject, Color.red);
		_healthWarningTimer = 1.0f;
	}
	
	public void shieldFlash()
	{
		MGMeshUtil.setMeshColorOnGameObject(_sideFrame.gameObject, _frameColorCurrent + Color.white * 0.33f);
		_healthWarningTimer = 1.0f;
	}

	public override void Update()
	{
		base.Update();
		
		float healthP = 0;
		if(heroUnit != null)
		{
			healthP = heroUnit.getHealthP();
		}else{
			// With no hero, the timer is reset to 0.5 before the blend each frame, which holds the
			// frame halfway to red.
			_healthWarningTimer = 0.5f;
		}
		
		if(this.isSelected)
		{
			if(heroPortraitsprite != null)
			{
				// When selected, the target is dark blue moved 10% of the way toward button blue.
				_frameColorTarget = OTTTDAssets.gcol_btnTextLabelDarkBlue + (OTTTDAssets.gcol_btnBlue - OTTTDAssets.gcol_btnTextLabelDarkBlue) * 0.1f;
			}
		}else
		{
			if(heroPortraitsprite != null)
			{
				_frameColorTarget = OTTTDAssets.gcol_deepBlue;
			}
		}
		// Linear blend toward red. For example, a timer of 0.25 moves each channel a quarter of
		// the way from the target to red.
		_frameColorCurrent = _frameColorTarget + (Color.red - _frameColorTarget) * _healthWarningTimer;
			
		_healthWarningTimer -= MGTime.deltaP * 0.1f;
		if(_healthWarningTimer < 0){
			_healthWarningTimer = 0;
		}
		

        MGMeshUtil.setMeshColorOnGameObject(_sideFrame.gameObject, _frameColorCurrent);

		if(_healthDisplay != healthP)
		{
			_healthBar.Fill(UIO_FilledSprite.FillType.Radial360, healthP, true);
			_healthDisplay = healthP;
			
		}
	}
}
