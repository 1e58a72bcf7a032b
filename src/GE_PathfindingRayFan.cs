/*
 * Casts a fan of rays from a point toward a target, alternating sides at widening angles, and
 * turns each ray into a GE_PathfindingNode. A blocked ray stops 90% of the way to its hit, while a
 * clear ray reaches full length. The nodes are returned sorted by squared distance to the final
 * destination, and the squared reach of all rays gives percentageSuccess. longestCastSqr and
 * overallCombinedSuccess are not reset inside castRays, so they build up across calls on the same
 * instance.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GE_PathfindingRayFan {

	public GE_PathfindingRayFan parentRayFan;
	public GE_BaseUnit parentUnit;
	public float[] rayFanDistances = null;

	public List<GE_PathfindingNode> fannedNodes;
	public float overallCombinedSuccess; //stick with squareDistance, so that a node than can move 4 sqrLength=16 and 2 sqLength=4 = 16+4 = 20, will
										 //default to the 16, and will not compare succssfully to a 25 sqrLength (5*5) node, since 25 > 20
	public float percentageSuccess;
	public float longestCastSqr;
	public int bestNodeIndex;

	int i;

	public List<GE_PathfindingNode> castRays(Vector3 fromLoc, Vector3 targetLoc, Vector3 finalEndLoc, int numFannedRays) {
		rayFanDistances = new float[numFannedRays];
		float curDegreeVariance = 0f;
		float trueOrFalseSwitcher = 1f;
		float maxPlusMinusDegreeSpread = MathLib.R11;
		float degreeInterval = (maxPlusMinusDegreeSpread*1.175f);

		float itemRadians = MathLib.getXZVec3DiffRadians(fromLoc, targetLoc);
		fannedNodes = new List<GE_PathfindingNode>();

		float castVectorDegreeLength = (targetLoc - fromLoc).magnitude;

		for(i=0; i < numFannedRays; i++) {
			// The offset grows only on even indices after 0, and the sign flips on every ray. With
			// step d the offsets run 0, 0, +d, -d, +2d, -2d, so the first two rays both point
			// straight at the target.
			if(i % 2 == 0 && i > 0) {
				curDegreeVariance += (degreeInterval);
			}
			RaycastHit rayHit;
			GE_PathfindingNode curNode = new GE_PathfindingNode();
			curNode.angleVairanceFromPrimaryDirection = curDegreeVariance;
			// The cast runs along the target direction to 100 units past the target, with the
			// signed offset passed for rotation.
			if(parentUnit.rayCastAgainstMovementBlocksFromPointToPoint(fromLoc, fromLoc + (targetLoc-fromLoc).normalized*(castVectorDegreeLength+100f), out rayHit, curDegreeVariance*trueOrFalseSwitcher)) { //if we hit something

				// Stopping at 90% of the hit distance keeps the node short of the obstacle.
				curNode.endPoint = fromLoc + (rayHit.point - fromLoc)*0.9f;

				float curNodeDistanceSQR = (curNode.endPoint - fromLoc).sqrMagnitude;
				if(curNodeDistanceSQR > longestCastSqr) {
					longestCastSqr = curNodeDistanceSQR;
				}
				overallCombinedSuccess += curNodeDistanceSQR;
			} else { //if we didn't hit something then call it 'success'


				curNode.endPoint = fromLoc + MathLib.radiansToXZVector3(itemRadians+curDegreeVariance*trueOrFalseSwitcher, castVectorDegreeLength);

				curNode.madeItToEndOfCast = true;
				// A clear ray sets longestCastSqr to the full squared length directly, without
				// comparing it to the current value.
				longestCastSqr = castVectorDegreeLength*castVectorDegreeLength;
				overallCombinedSuccess += castVectorDegreeLength*castVectorDegreeLength;
			}
			curNode.squareDistanceToTargetLocation = (finalEndLoc - curNode.endPoint).sqrMagnitude;
			// rayFanDistances stays in cast order, but fannedNodes is sorted afterwards, so its
			// indices no longer match this array.
			rayFanDistances[i] = curNode.squareDistanceToTargetLocation;
			trueOrFalseSwitcher = -trueOrFalseSwitcher;
			fannedNodes.Add(curNode);
		}

		// Four rays of length 10, two clear and two stopped at 5, give (100+100+25+25)/400 =
		// 0.625. A zero cast length or zero rays divides by zero, and the float result is NaN or
		// infinity.
		percentageSuccess = overallCombinedSuccess / (castVectorDegreeLength*castVectorDegreeLength * numFannedRays);
		fannedNodes.Sort(delegate (GE_PathfindingNode n1, GE_PathfindingNode n2) {
			return n1.squareDistanceToTargetLocation.CompareTo(n2.squareDistanceToTargetLocation);
		});
		return fannedNodes;
	}

}
