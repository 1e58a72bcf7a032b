/*
 * Waits by unscaled real time, yielding once per frame until the end time passes.
 */
using UnityEngine;
using System.Collections;

public static class CoroutineTools
{
	public static IEnumerator WaitForRealSeconds(float inSeconds)
	{
		float endTime = Time.realtimeSinceStartup + inSeconds;
		while (Time.realtimeSinceStartup < endTime)
		{
			yield return null;
		}
	}
}
