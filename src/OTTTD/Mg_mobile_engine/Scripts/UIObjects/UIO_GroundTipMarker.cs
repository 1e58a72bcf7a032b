/*
 * Ground marker whose two parts spin about the Y axis every frame: the vertical by 1 degree, the
 * radial by 2.
 */
using UnityEngine;

public class UIO_GroundTipMarker : MGBaseObject {
	
	public GameObject groundRadial;
	public GameObject vertical;
	
	public UIO_GroundTipMarker()
	{
		
	}

	public override void init()
	{
		base.init();
	}

	// Update is called once per frame
	public override void Update () {
		base.Update();
		
		vertical.transform.Rotate(new Vector3(0, 1, 0));
		groundRadial.transform.Rotate(new Vector3(0, 2, 0));
	}
}
