/*
 * Shared base for the radial tower menu buttons (build, repair, sell, upgrade). setTower picks a
 * frame sprite from the tower's type and takes the button size from it. It also stores the tower,
 * its type and its name for subclasses to read. setEnabledState and setDisabledState tint the
 * whole button hierarchy, and only act when the state actually changes. setCost lazily creates a
 * cost capsule under the button and writes the amount into it.
 */
using UnityEngine;
												

public class UIO_RadialMenuItem_Base : MGBaseObject
{
	//////////////// ****** PUBLIC VARS ****** ////////////////

    [HideInInspector]
    public MGBaseObject btnIcon;
    /// <summary>
    /// Frame sprite created by setTower; its size becomes the button's size.
    /// </summary>
    public MGBaseObject baseGraphic;

    /// <summary>
    /// damageType chooses a frame coloured by the tower's damage type. small always uses the small
    /// button sprite.
    /// </summary>
    public enum ENUM_FrameType { damageType, small };
    public ENUM_FrameType frameType;


    /// <summary>
    /// Cost capsule background; created on the first setCost and parent of _costDisplay.
    /// </summary>
    MGBaseObject _costBG;

    protected MGSpriteString _costDisplay;

    /// <summary>
    /// Resolved tower type; it is never left as _auto once setTower has run.
    /// </summary>
    protected GE_GameConst.towerArchType _towerArchType;
	protected string _towerName;

    protected GE_BaseTower _tower;




    /// <summary>
    /// Tracks the current tint state. The enable and disable methods compare against it, so
    /// repeated per-frame calls do no recolouring.
    /// </summary>
    public bool btnEnabled;
    /// <summary>
    /// Subclasses treat a locked tech as unaffordable and disable the button.
    /// </summary>
    public bool techUnlocked = true;

    /// <summary>
    /// Vertical offset of the cost capsule below the button's centre.
    /// </summary>
    public float capsuleYOffset = -75.0f;

	//////// ****** UNITY CALLBACKS ****** /////////////////////

	public UIO_RadialMenuItem_Base() : base()
	{
	}

	public override void init()
	{
		// Set before the base init runs, so a fresh button starts in the enabled state.
		btnEnabled = true;
		base.init();
	}

	public GE_GameConst.towerArchType towerArchType
	{
		get{ return _towerArchType; }
	}


	/// <summary>
	/// inTower must be non-null whenever the type is _auto or the name is empty, since both fall
	/// back to its fields.
	/// </summary>
	public void setTower( GE_BaseTower inTower, GE_GameConst.towerArchType inTowerArchType = GE_GameConst.towerArchType._auto, string inTowerName = "" )
	{


		string btnFrameSprite = string.Empty;

		// Resolves _auto to the tower's own type before choosing the frame.
		GE_GameConst.towerArchType temp_type = inTowerArchType;
		if(temp_type == GE_GameConst.towerArchType._auto)
			temp_type = inTower.towerType;



		if ( frameType == ENUM_FrameType.damageType )
		{
			// Blue is the default; shieldEmitter, healthGun and any type not listed below keep it.
			btnFrameSprite = "gTowerBuildFrameBlue";

			switch(temp_type)
			{
				case GE_GameConst.towerArchType.gatling:
					btnFrameSprite = "gTowerBuildFrameImpact";
					break;
				case GE_GameConst.towerArchType.blamwitzer:
					btnFrameSprite = "gTowerBuildFrameImpact";
					break;	
				case GE_GameConst.towerArchType.velocadrone:
					btnFrameSprite = "gTowerBuildFrameImpact";
					break;


				case GE_GameConst.towerArchType.pulseCannon:
					btnFrameSprite = "gTowerBuildFrameEnergy";
					break;	
				case GE_GameConst.towerArchType.omnicannon:
					btnFrameSprite = "gTowerBuildFrameEnergy";
					break;	
				case GE_GameConst.towerArchType.disruptorchet:
					btnFrameSprite = "gTowerBuildFrameEnergy";
					break;	
				

				case GE_GameConst.towerArchType.rocket:
					btnFrameSprite = "gTowerBuildFrameFire";
					break;	
				case GE_GameConst.towerArchType.needler:
					btnFrameSprite = "gTowerBuildFrameFire";
					break;	
				case GE_GameConst.towerArchType.AABattery:
					btnFrameSprite = "gTowerBuildFrameFire";
					break;	


				// The shock tower is grouped with the energy towers.
				case GE_GameConst.towerArchType.shock:
					btnFrameSprite = "gTowerBuildFrameEnergy";
					break;	

				case GE_GameConst.towerArchType.shieldEmitter:
					break;	

				case GE_GameConst.towerArchType.healthGun:
                    break;


					
			}


		}


		// Checked after the damage-type branch; a small frame always uses its own sprite.
		if(frameType == ENUM_FrameType.small)
		{
			btnFrameSprite = "gTowerBuildSmallBtn";
		}




		




		baseGraphic = _uiScreen.createSpriteNamed(btnFrameSprite);
		baseGraphic.transform.parent = this.transform;
		baseGraphic.LPZ();
		// Puts the frame at local z 1 so icons and the cost capsule at lz 0 draw in front.
		baseGraphic.lz = 1;

		// Copies the frame's size into the backing fields, so w and h report the button's real
		// size.
		_w = baseGraphic.w;
		_h = baseGraphic.h;



		





		_tower = inTower;

		// Uses the caller's type and name when given; otherwise falls back to the tower's own.
		if(inTowerArchType != GE_GameConst.towerArchType._auto)
			_towerArchType = inTowerArchType;
		else
			_towerArchType = _tower.towerType;

		if(inTowerName != string.Empty)
			_towerName = inTowerName;
		else
			_towerName = _tower.UnitName;




	}



    public void setEnabledState()
    {
        if (btnEnabled)
        {
            // Do nothing, already enabled
            return;
        }
        else
        {
            btnEnabled = true;

            // Recolours every mesh under this button white, undoing the 50% tint applied by
            // setDisabledState.
            MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn(this.gameObject, Color.white);
        }


    }

    public void setDisabledState()
    {
        if (!btnEnabled)
        {
            // Do nothing, already disabled
            return;
        }
        else
        {
            btnEnabled = false;

            // Dims the button, its icon and its cost capsule together.
            MGMeshUtil.setRecursiveMeshColorOnAllObjectsIn(this.gameObject, OTTTDAssets.gcol_transparency50);
        }


    }

    public void hideCost()
    {
        if (_costBG != null)
            _costBG.destruct();
        if (_costDisplay != null)
            _costDisplay.destruct();

    }

    /// <summary>
    /// Can be called every frame. The capsule and text are created once; after that only the digits
    /// and colour are updated.
    /// </summary>
    public void setCost(float inCost)
    {
        // Create objects if not already created
        if (_costBG == null)
        {
            _costBG = _subSystem.createSpriteNamed("gMoneyCapsuleFrame");
            _costBG.transform.parent = this.transform;
            _costBG.LPZ();
            _costBG.ly = capsuleYOffset;
        }
        if (_costDisplay == null)
        {
            _costDisplay = _subSystem.createCustomObject<MGSpriteString>("tower cost");
            // The text is parented to the capsule, so it moves with it.
            _costDisplay.transform.parent = _costBG.transform;
            _costDisplay.LPZ();
            _costDisplay.alignment = MGSpriteString.stringAlignment.center;
        }

        // The colour reflects btnEnabled at the time of the call: white when enabled, 50%
        // transparent when disabled.
        _costDisplay.SetDigitSequence(inCost,  "font_OTTTD_body", (btnEnabled) ? Color.white : OTTTDAssets.gcol_transparency50, 0, 9999);


    }



	public override void Update()
	{
		base.Update();
	}



	
}
