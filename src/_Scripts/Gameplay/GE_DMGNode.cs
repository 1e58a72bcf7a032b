/*
 * Holds one renderer, either mesh or skinned, with its base and hit materials.
 */
using UnityEngine;

public class GE_DMGNode
{
	public MeshRenderer mr;
	public SkinnedMeshRenderer smr;
	public Material mat_base;
	public Material mat_hit;
}
