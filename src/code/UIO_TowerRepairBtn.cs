/*
 * A repair button that each frame enables itself only when there is money and the tower is
 * damaged, then refreshes the displayed repair cost.
 */
using UnityEngine;
													
public class UIO_TowerRepairBtn : UIO_RadialMenuItem_Base
{	
	//////// ****** UNITY CALLBACKS ****** /////////////////////

	public UIO_TowerRepairBtn() : base()
	{
	}

	public override void init()
	{
		base.init();
	}


    public void updateDisplay()
    {
        if (_tower != null)
        {

            // getHealthP is compared with 1.0 as a fraction. A tower at full health (1.0) disables
            // the button even when money is available.
            if (GE_GameMap.instance.buildMoney > 0 && _tower.getHealthP() < 1.0f)
            {
                if (_costDisplay != null)
                    _costDisplay.setColor(Color.white);

                setEnabledState();
            }
            else
            {
                if (_costDisplay != null)
                    _costDisplay.setColor(Color.white);

                setDisabledState();
            }

            // Runs every frame in both branches, so the cost shown follows the tower's current
            // damage.
            setCost(_tower.getRepairCost());

        }


    }


	public override void Update()
	{
        updateDisplay();
		base.Update();
	}

	


}
