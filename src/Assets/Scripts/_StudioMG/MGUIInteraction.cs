/*
 * one registered touch target: its box, owner, callback, optional sound and payload values, stored
 * under key in the screen's table.
 */
using UnityEngine;
using System;

// a touch registration made by MGUIScreenBase.setObjectInteraction, handed to its callback
public class MGUIInteraction
{
	public enum interactionPhase
	{
		all,
		down,
		up,
		upOutside
	}

	/// <summary>
	/// the phase that actually fired, set just before the callback runs
	/// </summary>
	public interactionPhase 			currentPhase;
	public interactionPhase 			phase;
	public Action<MGUIInteraction> 		callback;
	public SfxItem 						sound;
	public float 						hitScale = 1f;
	public string 						stringVal = string.Empty;
	public int 							intVal;
	public MGBaseObject 				parentObj;
	public BoxCollider 					hitBox;
	public string 						key;
	public Vector3 						screenPosition;
}
