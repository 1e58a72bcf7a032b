/*
 * Rotates its object around negative local z at 300 degrees per second.
 */
using UnityEngine;

public class CmpUiFxSpin : MonoBehaviour {
	
	void Start () {
	
	}
	

	void Update () {	
		float t_moveToScreenPointSpeed = 300.0f;
		transform.Rotate(-Vector3.forward * Time.deltaTime * t_moveToScreenPointSpeed);
	}
}
