/*
 * An upgrade button for one upgrade slot of a tower. Each frame it prices the upgrade and shows
 * the cost. It is disabled when the upgrade is unaffordable or the tech is locked. It is also
 * disabled at max level, where slot -1 hides its cost, and when the tower itself is disabled.
 */
using UnityEngine;
													
public class UIO_TowerUpgradeBtn : UIO_RadialMenuItem_Base
{	
	//////////////// ****** PUBLIC VARS ****** ////////////////

    public int typeSlot = -1;


	//////// ****** UNITY CALLBACKS ****** /////////////////////

	public UIO_TowerUpgradeBtn() : base()
	{
	}

	public override void init()
	{
		base.init();
	}

    /// <summary>
    /// Every check can only clear shouldBeActive, so any single failing condition disables the
    /// button.
    /// </summary>
    public void updateDisplay()
    {
        bool shouldBeActive = true;

        if (_tower != null)
        {
            // Example: a cost of 200 with 199 build money fails this check and disables the
            // button.
            float towerCost = _tower.getUpgradeCost(typeSlot);
            if (towerCost > GE_GameMap.instance.buildMoney || !techUnlocked)
            {
                if (_costDisplay != null)
                    _costDisplay.setColor(Color.white);
                shouldBeActive = false;
            }
            else
            {
                if (_costDisplay != null)
                    _costDisplay.setColor(Color.white);
            }

            // The cost is shown even when the upgrade is unaffordable.
            setCost(_tower.getUpgradeCost(typeSlot));

            // Only the default slot -1 checks max level. This runs after setCost, so at max level
            // the cost display is destroyed after being written.
            if (typeSlot == -1 && _tower.atMaxLevel())
            {
                shouldBeActive = false;
                hideCost();
            }

            // A disabled tower overrides affordability.
            if (_tower.isDisabled())
            {
                shouldBeActive = false;
            }


            if (shouldBeActive)
            {
                setEnabledState();
            }
            else
            {
                setDisabledState();
            }
        }


    }

	public override void Update()
	{
        updateDisplay();
		base.Update();
	}

	


}
