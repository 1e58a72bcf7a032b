/*
 * Holds inspector settings for one scenery object: its original material, scale and position, and
 * its shadow options.
 */
using UnityEngine;

public class GE_BaseScenery : MGBaseObject {
	
	public Material originalMaterial;
	public Vector3 originalScale = Vector3.one;
	public Vector3 originalPosition = Vector3.zero;
	public bool castShadow = true;

	public bool autoAdjustShadow = true;
	public float shadowLengthMultiplyer = 1;
}
