using UnityEngine;

public class GE_HelicrabPropeller : MonoBehaviour 
{
	
	
	// Update is called once per frame
	void Update () 
	{
		// Spins 500 degrees per MGTime second about the local Y axis.
		transform.Rotate(0, 500 * MGTime.deltaTime, 0);
	}
}
