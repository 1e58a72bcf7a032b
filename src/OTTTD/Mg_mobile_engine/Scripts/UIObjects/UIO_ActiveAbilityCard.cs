/*
 * Round HUD button for a unit's active ability. setFrame builds a dimmed ring with a radial
 * overlay, and Update fills that overlay from the ability's cooldown fraction. While cooling, the
 * icon is grey. On the frame the fraction reaches 1 the icon turns white, and if a cooldown was
 * seen on an earlier frame, a ready sound plays and the icon pulses. Update also swaps the effect
 * and cancel icons while the effect is prepped, and destructs the card once the ability's hero is
 * null or dead.
 */
using UnityEngine;

public class UIO_ActiveAbilityCard : UIO_BaseSelectableHUDElement
{
	public GE_BaseUnit cardOwner;

	public GE_BaseActiveAbility ability;

	public GameObject cooldownBase;

	public GameObject cooldownDarken;

    bool _prepNotificationSound = false;
	
	float _scalePulseTimer = 0;
	
	bool _enabled = true;
	
	/// <summary>
	/// Starts true so the first Update checks readiness. It is set true again whenever the timer
	/// drops below 1.
	/// </summary>
	bool _coolingDown = true;

	public MGBaseObject effectIcon;
	
	public MGBaseObject cancelIcon;
	
	private MGBaseObject _frameBG;
	
	private UIO_FilledSprite _frameOverlay;
	
	public UIO_ActiveAbilityCard()
	{
	}

	public override void init()
	{
		base.init();
		this.hitBoxParent = this.gameObject;

	}

	public float timerP
	{
		get
		{
			// With no ability, the card reads as fully charged.
			if(ability == null)
			{
				return 1;
			}
			return ability.timerP;
		}
	}

	public override float h
	{
		get
		{
			return 62;
		}
	}
	
	public override float w
	{
		get
		{
			return 62;
		}
	}

	public override BoxCollider addCustomBoxCollider()
	{
		_hitBox = this.gameObject.AddComponent<BoxCollider>();
		// The hit box is larger than the reported 62 by 62 size. At unit scale its extents are
		// 47.5, 39, 0.5.
		_hitBox.size = new Vector3(95, 78, 1);
		_hitBoxSize = _hitBox.bounds.extents;
		return _hitBox;
	}

	/// <summary>
	/// Only switches the hit box, which addCustomBoxCollider must already have created.
	/// </summary>
	public void setEnabled(bool val)
	{
		if(_enabled == val)
		{
			return;
		}
		_enabled = val;
		
		if(_enabled)
		{
			_hitBox.enabled = true;
		}
		else
		{
			_hitBox.enabled = false;
		}
	}

	public void setFrame()
	{
		_frameBG = _uiScreen.createSpriteNamed("gRadialFullCircle");
		_frameBG.transform.parent = this.transform;
		MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn(_frameBG.gameObject, Color.white * 0.75f);

		_frameOverlay = _uiScreen.createCustomSprite<UIO_FilledSprite>("gRadialFullCircle");
		_frameOverlay.Fill(UIO_FilledSprite.FillType.Radial360, 1.0f);
		_frameOverlay.transform.parent = this._frameBG.transform;
		_frameOverlay.LPZ();
		_frameOverlay.lz = -10;
	}

	public override void Update()
	{
		base.Update();

		if(_coolingDown && _frameOverlay != null)
		{
			_frameOverlay.Fill(UIO_FilledSprite.FillType.Radial360, this.timerP, true);
			if(ability.timerP == 1)
			{
				MGMeshUtil.setMeshColorOnGameObject(effectIcon.gameObject, Color.white);
                if (_prepNotificationSound)
                {
                    MGSoundManager.instance.playSoundByName("abilityReadyC", true, 0.27f);
                    _prepNotificationSound = false;
                    if (effectIcon != null)
                    {
                        _scalePulseTimer = 2.0f;
                        effectIcon.transform.localScale = Vector3.one * 1.25f;
                    }
                }
				_coolingDown = false;
			}
			else
			{
				MGMeshUtil.setMeshColorOnGameObject(effectIcon.gameObject, Color.gray);
			}
		}else if(ability.timerP < 1)
		{
			_coolingDown = true;
		}
		
		if(effectIcon != null)
		{
			// Each frame the scale moves a fraction MGTime.delta25 of the way toward 0.75, so the
			// 1.25 pop shrinks back.
			effectIcon.transform.localScale = effectIcon.transform.localScale + (Vector3.one * 0.75f - effectIcon.transform.localScale) * (MGTime.delta25);
		}
		
		
		// This runs after the ready check, so a card whose ability is already charged at the start
		// never plays the sound.
		if(this.timerP < 1)
		{
			_prepNotificationSound = true;
		}
		
		if(ability.activeEffectIsPrepped)
		{
			this.setSelected();
			this.effectIcon.visible = false;
			cancelIcon.visible = true;
		}else{
			this.setDeselected();
			this.effectIcon.visible = true;
			cancelIcon.visible = false;
		}

		if(ability.heroUnit == null)
		{
			this.destruct();
		}else if(ability.heroUnit.isDead)
		{
			this.destruct();
		}
		
		if(_scalePulseTimer > 0)
		{
			if(effectIcon != null)
			{
				// Counts the timer in eighths of a second, modulo 4. For example, 1.9 gives 15 % 4
				// = 3, so the icon turns orange at 0.9 scale, while 2.0 gives 0 and stays white.
				// Orange therefore shows in one slot out of four.
				int modu = (int)(_scalePulseTimer * 8.0f) % 4;
				if(modu > 2)
				{
					effectIcon.transform.localScale = Vector3.one * 0.9f;
					MGMeshUtil.setMeshColorOnGameObject(effectIcon.gameObject, OTTTDAssets.gcol_btnOrange);
				}
				else
				{
					MGMeshUtil.setMeshColorOnGameObject(effectIcon.gameObject, Color.white);
				}

			}

			_scalePulseTimer -= MGTime.deltaTime;
			if(_scalePulseTimer <= 0)
			{
				// Leaves the icon white when the pulse ends.
				MGMeshUtil.setMeshColorOnGameObject(effectIcon.gameObject, Color.white);
			}
		}
	}
}
