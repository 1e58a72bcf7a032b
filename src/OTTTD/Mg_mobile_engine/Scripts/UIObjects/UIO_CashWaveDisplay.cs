using UnityEngine;

/// <summary>
/// Holds the next-wave button container. It adds no behaviour beyond MGBaseObject.
/// </summary>
public class UIO_CashWaveDisplay : MGBaseObject {
	
	public GameObject nextWaveBtnContainer;
	
	public UIO_CashWaveDisplay()
	{
		
	}

	public override void init()
	{
		base.init();
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
	}
}
