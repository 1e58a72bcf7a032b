using UnityEngine;

/// <summary>
/// Selectable HUD button with no behaviour beyond the base element.
/// </summary>
public class UIO_HQButton : UIO_BaseSelectableHUDElement {

	public UIO_HQButton()
	{

	}

    public override void init()
    {
		base.init();
    }
	
    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }
}
