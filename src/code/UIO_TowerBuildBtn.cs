/*
 * A build button that re-checks every frame whether its tower can be afforded and is unlocked, and
 * enables or dims itself to match.
 */
using UnityEngine;
													
public class UIO_TowerBuildBtn : UIO_RadialMenuItem_Base
{	
	//////// ****** UNITY CALLBACKS ****** /////////////////////

	public UIO_TowerBuildBtn() : base()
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
            // The cost is looked up by the stored tower name, so one tower object can price
            // different build options.
            float towerCost = _tower.getBuildCostForTowerName(_towerName);

            // The test is inclusive. Example: a cost of 150 with exactly 150 build money enables
            // the button.
            if (towerCost <= GE_GameMap.instance.buildMoney && techUnlocked)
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


        }


    }


	public override void Update()
	{
        updateDisplay();
		base.Update();
	}

	


}
