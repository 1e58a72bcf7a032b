/*
 * an SfxItem that also holds its AudioSource and the owners keeping its loop alive.
 */
using UnityEngine;
using System.Collections.Generic;

public class MGSoundObj : SfxItem
{
	public List<MonoBehaviour> loopAttachments = new List<MonoBehaviour>();
	public AudioSource source;

	public MGSoundObj(string inName, float inVolume = 1.0f) : base(inName, inVolume)
	{
	}
}
