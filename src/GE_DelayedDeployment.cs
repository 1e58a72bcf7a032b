/*
 * Holds a unit back and then reveals or drops it into place, controlled by a delay mode and a
 * countdown. `setMode` stores the mode and delay. `initateDeployment` starts the modes that wait
 * for it and, for install modes, creates the falling effect, an incoming-deployment marker and a
 * name label. Each `Update` counts down the delay for the active mode. It then either activates
 * the unit or animates the falling effect until it lands, installs or upgrades a tower's turret,
 * or finishes a hero's deployment. In every mode that completes, this object then destroys itself.
 */
using UnityEngine;

public class GE_DelayedDeployment : MGBaseObject 
{
	public enum ENUM_DelayMode
	{
		inactive,
		noInstall_normalReveal,
		noInstall_customReveal,
		hasInstall_delayedDeploy,
		towerInstall,
		hasInstall_customDeploy
	};

	public ENUM_DelayMode delayMode;
	public GE_BaseUnit unit;
	public string deploymentID;
	public GameObject fallingFX;
	private float _delayTime;
	private bool _isDeploying;
	private MGBaseObject _incomingDeploymentMarker;
	private MGSpriteString _deploymentName;
	public string deployMSG = string.Empty;
	public float shakeVel = 100f;
	private bool _textFlash;
	public float motionLineOffsetWidth = 100f;
	public float dropBlurScale = 1f;
	public float markerScale = 4.5f;

	//--- pass in tower deployment details:
	public bool revealBuildPoint;
	public bool isTowerUpgrade;
	public bool isTransform;
	public string towerInstallationName = string.Empty;
	public int installationLevel = 1;
	public string transformID = string.Empty;
	public int transformPath = 0;
	public int upgradeLevel = -1;


	//--- pass in deployment details for heroes
	public Vector3 deployPosition;
	public string landingSound = string.Empty;
	
	public override void init()
	{
		base.init();
	}

	public void setMode(ENUM_DelayMode inMode, float inDelay)
	{
		delayMode = inMode;

		_delayTime = inDelay;

		// Every valid mode needs no setup here; the switch only logs a value outside the enum.
		switch(delayMode)
		{
		case ENUM_DelayMode.inactive:

			break;

		case ENUM_DelayMode.noInstall_normalReveal:

			break;

		case ENUM_DelayMode.noInstall_customReveal:

			break;

		case ENUM_DelayMode.hasInstall_delayedDeploy:

			break;

		case ENUM_DelayMode.towerInstall:

			break;

		case ENUM_DelayMode.hasInstall_customDeploy:

			break;

		default:
			Debug.LogError("bad delay mode: " + inMode);
			break;
		}
	}

	public void initateDeployment()
	{
		_isDeploying = true;

		bool makeEffects = false;

		switch(delayMode)
		{
		case ENUM_DelayMode.inactive:

			break;
			
		case ENUM_DelayMode.noInstall_normalReveal:

			break;
			
		case ENUM_DelayMode.noInstall_customReveal:

			break;
			
		case ENUM_DelayMode.hasInstall_delayedDeploy:
			// Only the three install modes get the falling effect, marker and label; the reveal
			// modes stay silent.
			makeEffects = true;
			break;
			
		case ENUM_DelayMode.towerInstall:
			makeEffects = true;
			break;
			
		case ENUM_DelayMode.hasInstall_customDeploy:
			makeEffects = true;
			break;
			
		default:
			Debug.LogError("bad delay mode: " + delayMode);
			break;
		}

		if(makeEffects && fallingFX != null)
		{
			// Starts the falling effect 2000 units above this object; `doFallingFx` lowers it
			// until it lands at 50.
			fallingFX.transform.localPosition = new Vector3(0, 2000, 0);
			fallingFX.transform.localScale = Vector3.one * dropBlurScale;
			
			_incomingDeploymentMarker = GE_GameMap.instance.createObjectFromPrefab(OTTTDAssets.instance.mapHUD_incomingDeployment);
			_incomingDeploymentMarker.transform.parent = this.transform;
			_incomingDeploymentMarker.transform.localPosition = new Vector3(0f, 2.5f, 0f);
			_incomingDeploymentMarker.transform.localScale = Vector3.one * markerScale;

			_deploymentName = GE_GameMap.instance.createCustomObject<MGSpriteString>("deploymentName");
			_deploymentName.transform.parent = this.transform;
			_deploymentName.transform.localPosition = new Vector3(0, 10, 0);
			_deploymentName.alignment = MGSpriteString.stringAlignment.center;
			// The label text is the deploy message in capitals; the rotation below turns it to
			// face a top-down view.
			_deploymentName.setString(deployMSG.ToUpper(), "font_OTTTD_heading", Color.white, true);

			_deploymentName.transform.Rotate(90, 0, 0);
		}
	}

	void doFallingFx()
	{
		if(fallingFX != null)
		{
			if(!fallingFX.activeSelf)
			{
				fallingFX.gameObject.SetActive(true);
			}

			// Falls 120 units per `MGTime.deltaP`; with deltaP at 1 it takes 17 updates to go from
			// 2000 down to 50.
			fallingFX.transform.localPosition = fallingFX.transform.localPosition + new Vector3(0f, -120f * MGTime.deltaP, 0f);

			// Draws three short additive streaks each update: one trailing straight up from the
			// object, and two offset sideways by `motionLineOffsetWidth`.
			GE_SubSys_FXManager.instance.addGradientGeometryLine(GE_SubSys_FXManager.blendMode.addMode, 
			                                                     fallingFX.transform.position,
			                                                     fallingFX.transform.position + new Vector3(0f, 150f * MGTime.deltaP, 0f), 20f, 
			                                                     Color.white, Color.white * 0.9f, 10, 0.9f, true);
			
			GE_SubSys_FXManager.instance.addGradientGeometryLine(GE_SubSys_FXManager.blendMode.addMode, 
			                                                     fallingFX.transform.position + new Vector3(motionLineOffsetWidth, 30f, 0f),
			                                                     fallingFX.transform.position + new Vector3(motionLineOffsetWidth, 120f * MGTime.deltaP, 0f), 20f, 
			                                                     Color.white, Color.white * 0.9f, 10, 0.9f, true);
			
			GE_SubSys_FXManager.instance.addGradientGeometryLine(GE_SubSys_FXManager.blendMode.addMode, 
			                                                     fallingFX.transform.position + new Vector3(-motionLineOffsetWidth, 30f, 0f),
			                                                     fallingFX.transform.position + new Vector3(-motionLineOffsetWidth, 120f * MGTime.deltaP, 0f), 20f, 
			                                                     Color.white, Color.white * 0.9f, 10, 0.9f, true);
		}
	}

	public override void Update()
	{
		base.Update();

		switch(delayMode)
		{
		case ENUM_DelayMode.inactive:

			break;

		case ENUM_DelayMode.noInstall_normalReveal:
			// This mode counts down as soon as it is set, without waiting for `initateDeployment`.
			_delayTime -= MGTime.deltaTime;
			
			if(_delayTime<0f)
			{
				unit.gameObject.SetActive(true);
				destruct();
			}

			break;

		case ENUM_DelayMode.noInstall_customReveal:
			// Counts down only after `initateDeployment` has run and a unit is assigned.
			if(_isDeploying && unit!=null)
			{
				_delayTime -= MGTime.deltaTime;

				if(_delayTime<0f)
				{
					unit.gameObject.SetActive(true);
					destruct();
				}
			}
			break;

		case ENUM_DelayMode.hasInstall_delayedDeploy:
			// The countdown is not handled here, so this mode does nothing each update.
			break;

		case ENUM_DelayMode.towerInstall:
			// Tower installs also count down without waiting for `initateDeployment`; the drop
			// begins once the delay passes zero.
			_delayTime -= MGTime.deltaTime;
			
			if(_delayTime<0f)
			{
				doFallingFx();

				if(fallingFX != null)
				{
					if(fallingFX.transform.localPosition.y <= 50f && unit!=null)
					{
						TriggerSmokeFx(fallingFX.transform.position);
						
						GE_GameMap.instance.shakeCamera(shakeVel);
						
						// Landing completes only when the unit is a tower; for any other unit the
						// drop keeps descending and nothing finishes.
						GE_BaseTower tower = unit as GE_BaseTower;

						if(tower!=null)
						{
							// An upgrade takes priority over a transform; a transform installs
							// `transformID` instead of `towerInstallationName`.
							if(isTowerUpgrade)
							{
								tower.upgrade(towerInstallationName, this.installationLevel);
							}
							else
							{
								if(isTransform)
								{
									tower.installTurretByName(transformID, false, this.installationLevel);
								}
								else
								{
									tower.installTurretByName(towerInstallationName, false, this.installationLevel);
								}


							}
							// Clears the tower's link to this deployment before this object is
							// destroyed.
							tower.pendingDeployment = null;



							MGSoundManager.instance.playSoundByName("towerThud", false, 1f, false);

							this.setMode(ENUM_DelayMode.inactive, 0f);
							
							destruct();
						}
					}
				}
	
			}

			// Flashing runs every update in this mode, including before the delay ends, and uses
			// the label made in `initateDeployment`.
			FlashText();

			break;

		case ENUM_DelayMode.hasInstall_customDeploy:
			if(_isDeploying && unit!=null)
			{
				_delayTime -= MGTime.deltaTime;
				
				if(_delayTime<0f)
				{
					doFallingFx();

					if(fallingFX != null)
					{
						// On touchdown the falling effect is destroyed and cleared here, since
						// this mode finishes the unit itself rather than handing it to a tower.
						if(fallingFX.transform.localPosition.y <= 50f)
						{
							TriggerSmokeFx(fallingFX.transform.position);

							GE_GameMap.instance.shakeCamera(shakeVel);
							Destroy(fallingFX.gameObject);
							fallingFX = null;
							_isDeploying = false;
							
							if(landingSound!=string.Empty)
							{
								MGSoundManager.instance.playSoundByName(landingSound, false, 1f, false);
							}

							if(_incomingDeploymentMarker!=null)
							{
								_incomingDeploymentMarker.destruct();
							}

							// A hero is moved to `deployPosition` and left to finish its own
							// setup; any other unit is simply activated, along with its weapon if
							// it has one.
							GE_BaseHero hero = unit as GE_BaseHero;

							if(hero!=null)
							{
								hero.setPosition(deployPosition);
								hero.finaliseDeploy();
							}
							else
							{
								unit.gameObject.SetActive(true);

								if(unit.hasWeapon())
								{
									unit.getWPN().gameObject.SetActive(true);
								}
							}

							destruct();
						}
					}
				}
				
				FlashText();
			}
			break;
		default:
			Debug.LogError("bad delay mode");
			break;
		}
	}

	void FlashText()
	{
		// Each step is 1/12 s of remaining delay, and only a remainder of 3 is bright, so the text
		// is bright 1/12 s in every 1/3 s. The +500 keeps the value positive after the delay goes
		// negative. For example, a delay of 0.25 gives 6003, which is 3 mod 4, so bright.
		int flashFreq = (int)((_delayTime + 500f) * 12f);

		if(flashFreq % 4 > 2)
		{
			// `_textFlash` makes sure the color is set only when the state changes, not every
			// update.
			if(!_textFlash)
			{
				_deploymentName.setColor(new Color(1f, 1f, 1f, 0.8f));
				_textFlash = true;
			}
		}
		else
		{
			if(_textFlash)
			{
				_deploymentName.setColor(new Color(1f, 1f, 1f, 0.3f));
				_textFlash = false;
			}
		}
	}
	
	void TriggerSmokeFx(Vector3 pos)
	{
		// The smoke is always placed at height 10, whatever the landing height.
		pos.y = 10f;
		
		Instantiate(OTTTDAssets.instance.fx_groundSmokeSplash, pos, Quaternion.identity);
    }


}
