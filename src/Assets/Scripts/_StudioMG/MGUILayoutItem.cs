using UnityEngine;

// a HUD object kept on the screen position of a map object
public class MGUILayoutItem
{
	public UIO_SelectionRing 	layoutTarget;
	/// <summary>
	/// the map object whose screen position the layout target is kept on.
	/// </summary>
	public GameObject 			snapTarget;
}
