/*
 * Wartoise variant that links every MeshRenderer under its weapon to the hit material.
 */
using UnityEngine;

public class GE_HeadTenant : GE_Wartoise
{
	public override void init()
	{
		base.init();
		MeshRenderer[] componentsInChildren = _wpn.GetComponentsInChildren<MeshRenderer>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			linkHitMaterial(componentsInChildren[i]);
		}
	}
}
