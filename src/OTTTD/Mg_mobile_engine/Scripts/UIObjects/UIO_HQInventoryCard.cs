/*
 * HUD card for an HQ ability. Update shows the cancel icon in place of the effect icon while the
 * effect is prepped, and keeps both icons over the card. setEnabled switches the card's hit box.
 */
using UnityEngine;

public class UIO_HQInventoryCard : UIO_BaseSelectableHUDElement
{
	private float _enabledDelay = 0.0f;
	
	public GE_BaseActiveAbility ability;
	
	private bool _enabled = true;
	
	public MGBaseObject effectIcon;
	
	public MGBaseObject cancelIcon;
	
	public UIO_HQInventoryCard()
	{
		
	}

	public override void init()
	{
		base.init();
	}
	
	public override void destruct()
	{
		// The icons are destroyed after the base cleanup and then nulled, so a second call skips
		// them.
		base.destruct();
		
		if(effectIcon != null)
		{
			effectIcon.destruct();
			effectIcon = null;
		}
		
		if(cancelIcon != null)
		{
			cancelIcon.destruct();
			cancelIcon = null;
		}
	}
	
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

	// Update is called once per frame
	public override void Update () {
		base.Update();
		
		if(ability.activeEffectIsPrepped)
		{
			this.effectIcon.visible = false;
			cancelIcon.visible = true;
		}else{
			this.effectIcon.visible = true;
			cancelIcon.visible = false;
		}
		
		if(_enabled)
		{
			// Counts up the time spent enabled. While disabled it counts down and stops at 0.
			_enabledDelay += MGTime.deltaTime;
		}else
		{
			_enabledDelay -= MGTime.deltaTime;
			if(_enabledDelay < 0)
			{
				_enabledDelay = 0;
			}
		}

		// Both icons follow the card each frame, offset 0.1 toward negative z. The cancel icon
		// copies the effect icon's position and scale.
		effectIcon.transform.position = this.transform.position + new Vector3(0, 0, -0.1f);
		cancelIcon.transform.position = effectIcon.transform.position;
		cancelIcon.transform.localScale = effectIcon.transform.localScale;
	}
}
