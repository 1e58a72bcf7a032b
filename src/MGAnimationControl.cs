using UnityEngine;

/// <summary>
/// Component holding a framerate and an autoDestruct flag, both editable in the inspector.
/// </summary>
public class MGAnimationControl : MonoBehaviour
{
    public float framerate = 0;
    public bool autoDestruct;
	
	// Use this for initialization
	void Start()
	{
	}
	
	public void setControlledObject(MGBaseObject obj)
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
