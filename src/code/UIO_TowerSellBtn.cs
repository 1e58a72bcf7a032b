/*
 * A sell button that each frame shows the tower's sell value and is enabled, unless there is no
 * tower or the tower has a pending deployment.
 */
using UnityEngine;
													
public class UIO_TowerSellBtn : UIO_RadialMenuItem_Base
{	
	//////// ****** UNITY CALLBACKS ****** /////////////////////

	public UIO_TowerSellBtn() : base()
	{
	}

	public override void init()
	{
		base.init();
	}

    public void updateDisplay()
    {
        // Starts active; either a missing tower or a pending deployment clears it.
        bool activeBtn = true;

        if (_tower != null)
        {



            if (_tower.pendingDeployment != null)
            {



                activeBtn = false;
            }
        }
        else
        {
            activeBtn = false;
        }


        // _tower is only read on this branch, so a null tower reaches only the setCost(0) path.
        if (activeBtn)
        {
            setCost(_tower.getSellValue());
            setEnabledState();
        }
        else
        {
            // An inactive button still shows a capsule, reading 0.
            setCost(0);
            setDisabledState();
        }


    }


	public override void Update()
	{
        updateDisplay();
		base.Update();
	}

	


}
