using UnityEngine;

public class UILayoutObj : MonoBehaviour {
	public Color displayColor = Color.red;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	/// <summary>
	/// Editor gizmo: a cube at the object's position, sized by its local scale, in displayColor.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = displayColor;
		Gizmos.DrawCube (transform.position, transform.localScale);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
