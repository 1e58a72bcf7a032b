/*
 * one triangle's corners, corner colours and lifetime, aged frame by frame through age.
 */
using UnityEngine;

public class MGDynamicTriangle
{
	public Vector3 a, b, c;
	public Color colorA, colorB, colorC;
	public float linger;
	public float fadeBy;

	public MGDynamicTriangle(Vector3 inA, Vector3 inB, Vector3 inC, Color inColorA, Color inColorB, Color inColorC, float inLinger, float inFadeBy)
	{
		a = inA;
		b = inB;
		c = inC;
		colorA = inColorA;
		colorB = inColorB;
		colorC = inColorC;
		linger = inLinger;
		fadeBy = inFadeBy;
	}

	/// <summary>
	/// counts linger down first and returns true; after that it scales every colour channel, alpha
	/// included, by fadeBy^inFrames (0.9 over 2 frames gives 0.81), and returns false once fadeBy
	/// &lt;= 0 or both the alpha and rgb sums are 0.01 or below
	/// </summary>
	public bool age(float inFrames)
	{
		if (linger > 0)
		{
			linger -= inFrames;
			return true;
		}

		if (fadeBy <= 0)
			return false;

		float f = Mathf.Pow(fadeBy, inFrames);
		colorA *= f;
		colorB *= f;
		colorC *= f;

		return colorA.a + colorB.a + colorC.a > 0.01f
			|| colorA.r + colorA.g + colorA.b + colorB.r + colorB.g + colorB.b + colorC.r + colorC.g + colorC.b > 0.01f;
	}
}
