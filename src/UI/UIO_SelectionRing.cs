/*
 * Holds an inner ring object; init and Update only call the base class.
 */
using UnityEngine;

public class UIO_SelectionRing : MGBaseObject
{
    public GameObject innerRing;
	
	public override void init()
	{
		base.init();
	}

    public override void Update()
    {
        base.Update();
    }
}
