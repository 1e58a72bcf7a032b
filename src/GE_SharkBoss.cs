/*
 * A boss enemy that swims a fixed loop of named map nodes while attacking nearby units.
 * _proxyTargetPosition holds the current node, and Update slerps _targetPosition toward it.
 * doFeralBehaviour advances to the next node once both the shark and the eased target are within
 * 500 units of the node, wrapping after node_12. Update also wobbles the waypoint offset, bobs the
 * body and banks it into turns. After each attack the nearby-target list is rotated, so successive
 * attacks cycle through targets.
 */
using UnityEngine;
using System.Collections.Generic;
using OT;

public class GE_SharkBoss : GE_BaseEnemy
{
	public Animator anim;
	
	private float _oxSin;
	private float _ozSin;
	
	public GameObject sharkBody;
	
	private float _bobSin;
	
	private int _positionIndex;
	private Vector3 _proxyTargetPosition;
	
	private float _currentRadians;
	private float _targetRadians;
	private float _bank;
	
	public override void init()
	{
		_healthBarScale = 2.0f;
		base.init();
		anim.Play(Animator.StringToHash("base.swim"), 0, 0);
		_oxSin = UnityEngine.Random.value * Mathf.PI * 2;
		_ozSin = UnityEngine.Random.value * Mathf.PI * 2;
		_healthBarOffset = new Vector3(0, 140, -90);
		
		_positionIndex = 0;
		setTargetPositionByIndex();
		
		GE_GameMap.instance.getPositionOfNamedNode("node_00");
		goFeral();
		_movementEaseThreshhold = 0;
	}
	
	protected override void attackTarget (GE_BaseUnit inTarget)
	{
		// Ignores inTarget, attacks the current aggression target, then clears it so the list
		// rotation can pick the next one.
		base.attackTarget(_aggressionTarget);
		_aggressionTarget = null;
		shiftFirstUnitNearByTargetsToLast();
	}
	
	protected override void sortNearbyTargetsList ()
	{
		base.sortNearbyTargetsList();
	}
	
	protected virtual void shiftFirstUnitNearByTargetsToLast ()
	{
		if(_nearbyTargetUnitsArray.Count > 0)
		{
			GE_BaseUnit unit = _nearbyTargetUnitsArray[0];
			_nearbyTargetUnitsArray.Remove(unit);
			_nearbyTargetUnitsArray.Add(unit);
			// Example: [A, B, C] becomes [B, C, A], and B becomes the aggression target if it
			// validates; otherwise the target is left as it was.
			if(validateAggressionTarget(_nearbyTargetUnitsArray[0]))
			{
				_aggressionTarget = _nearbyTargetUnitsArray[0];
			}
		}
	}
	
	protected override void setAttackDisplay (bool rewind)
	{
		base.setAttackDisplay(rewind);
	}
	
	protected override void doFeralBehaviour ()
	{
		// Squared comparison: 500 * 500 is a 500-unit radius.
		if((transform.position - _targetPosition).sqrMagnitude < 500 * 500)
		{
			if((_proxyTargetPosition - _targetPosition).sqrMagnitude < 500 * 500)
			{
				_positionIndex++;
				setTargetPositionByIndex();
			}
		}
	}
	
	private void setTargetPositionByIndex ()
	{
		switch(_positionIndex)
		{
		case 0:
			_proxyTargetPosition = GE_GameMap.instance.getPositionOfNamedNode("node_00");
			break;
		case 1:
			_proxyTargetPosition = GE_GameMap.instance.getPositionOfNamedNode("node_01");
			break;
		case 2:
			_proxyTargetPosition = GE_GameMap.instance.getPositionOfNamedNode("node_02");
			break;
		case 3:
			_proxyTargetPosition = GE_GameMap.instance.getPositionOfNamedNode("node_03");
			break;
		case 4:
			_proxyTargetPosition = GE_GameMap.instance.getPositionOfNamedNode("node_04");
			break;
		case 5:
			_proxyTargetPosition = GE_GameMap.instance.getPositionOfNamedNode("node_05");
			break;
		case 6:
			_proxyTargetPosition = GE_GameMap.instance.getPositionOfNamedNode("node_06");
			break;
		case 7:
			_proxyTargetPosition = GE_GameMap.instance.getPositionOfNamedNode("node_07");
			break;
		case 8:
			_proxyTargetPosition = GE_GameMap.instance.getPositionOfNamedNode("node_08");
			break;
		case 9:
			_proxyTargetPosition = GE_GameMap.instance.getPositionOfNamedNode("node_09");
			break;
		case 10:
			_proxyTargetPosition = GE_GameMap.instance.getPositionOfNamedNode("node_10");
			break;
		case 11:
			_proxyTargetPosition = GE_GameMap.instance.getPositionOfNamedNode("node_11");
			break;
		case 12:
			_proxyTargetPosition = GE_GameMap.instance.getPositionOfNamedNode("node_12");
			break;
		// Any index past 12 resets to 0 and reloads node_00, so the route loops.
		default:
			_positionIndex = 0;
			setTargetPositionByIndex();
			break;
		}
	}
	
	public override void killUnit (GE_BaseUnit inKilledBy = null)
	{
		base.killUnit(inKilledBy);
		if(!_isDead)
		{
			GE_GameMap.instance.targetCameraOnUnit(this, 1.0f);
			GE_GameMap.instance.handleEngineEvent("sharkBossDown", 0.0f);
		}
	}
	
	protected override void setMovementDisplay ()
	{
		base.setMovementDisplay();
	}
	
	protected override void updateShadowPosition ()
	{
		// Keeps the shadow at y 0.1, turned with the unit's heading rather than the banked body.
		_shadow.transform.position = new Vector3(transform.position.x, 0.1f, transform.position.z);
		_shadow.transform.rotation = _currentTurnRotation;
	}
	
	public override void Update ()
	{
		base.Update();
		
		_ozSin += MGTime.deltaTime * 0.8f;
		_oxSin += MGTime.deltaTime * 0.8f;
		
		// Each offset component chases a 50-unit sine at rate 3 per second, giving a drift of up
		// to 50 units.
		_wpOffset.x += (Mathf.Sin(_oxSin) * 50 - _wpOffset.x) * MGTime.deltaTime * 3;
		_wpOffset.z += (Mathf.Sin(_ozSin) * 50 - _wpOffset.z) * MGTime.deltaTime * 3;

		_bobSin += 0.009f * MGTime.deltaP;
		sharkBody.transform.localPosition = new Vector3(0, 70 + Mathf.Sin(_bobSin) * 15, 0);
		
		// The small per-frame slerp factor makes the steering goal lag behind node changes, which
		// smooths the turns.
		_targetPosition = Vector3.Slerp(_targetPosition, _proxyTargetPosition, 0.005f * MGTime.deltaP);
		
		if(isInUI) return;
		
		_targetRadians = MathLib.getXZVec3DiffRadians(transform.position, _targetPosition);
		_currentRadians = MathLib.degreesToRadians(-_currentTurnRotation.eulerAngles.y + 90);
		
		float diffRads = MathLib.getShortestAngleDiff(_currentRadians, _targetRadians);
		float diffDeg = MathLib.radiansToDegrees(diffRads);
		// The target bank is half the heading error clamped to ±35 degrees, and _bank steps 0.5
		// degrees a frame toward it. Example: a 90-degree error gives 45, clamped to 35, which
		// _bank reaches after 70 frames from 0.
		diffDeg *= 0.5f;
		if(diffDeg > 35) diffDeg = 35;
		if(diffDeg < -35) diffDeg = -35;
		if(diffDeg > _bank) _bank += (0.5f);
		if(diffDeg < _bank) _bank -= (0.5f);
		
		// Keeps only the z rotation and eases it 10% per frame toward the negated bank.
		sharkBody.transform.localRotation = Quaternion.Slerp(Quaternion.Euler(new Vector3(0, 0, sharkBody.transform.localRotation.eulerAngles.z)), Quaternion.Euler(new Vector3(0, 0, -_bank)), 0.1f);
	}
}
