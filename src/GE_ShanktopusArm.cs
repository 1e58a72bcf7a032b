/*
 * Sways each segment in tParts around the arm's starting rotation using one shared sine phase.
 * Each segment lags the one before it by a random 0.33 to 1.33 radians.
 */
using UnityEngine;
using System.Collections.Generic;
using OT;

public class GE_ShanktopusArm : MonoBehaviour 
{
	
	public List<GameObject> tParts;
	
	private float _armSin;
	
	private Vector3 _initialRotation;
	
	public List<float> sinOffsets = new List<float>();
	
	// Use this for initialization
	void Start () 
	{
		_armSin = UnityEngine.Random.value * MathLib.R360;
		
		_initialRotation = transform.rotation.eulerAngles;
		
		for(int i = 0; i < tParts.Count; i++)
		{
			sinOffsets.Add(0.33f + UnityEngine.Random.value);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		_armSin += 0.04f * MGTime.deltaP;
		
		int j = 0;
		float offsetCounter = 0;
		foreach(GameObject g in tParts)
		{
			g.transform.rotation = Quaternion.Euler(new Vector3(_initialRotation.x -25 + 35 * Mathf.Sin(_armSin + offsetCounter), _initialRotation.y + 25 * Mathf.Sin(_armSin + offsetCounter), _initialRotation.z + 25 * Mathf.Sin(_armSin + offsetCounter)));
			// sinOffsets needs at least as many entries as tParts; Start appends one per part
			// after any entries set in the inspector.
			offsetCounter += sinOffsets[j];
			j++;
		}
	}
}
