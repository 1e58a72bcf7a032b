/*
 * Declares nothing beyond an empty constructor, so all behaviour is inherited.
 */
using UnityEngine;

public class GE_TurretRocket : GE_BaseWeapon 
{
	public GE_TurretRocket()
	{

	}
}
