/*
 * Result of one ray in a GE_PathfindingRayFan cast: where it ended, whether it went full length,
 * its angle offset and its squared distance to the destination.
 */
using UnityEngine;


public class GE_PathfindingNode {

	public bool madeItToEndOfCast;
	public float angleVairanceFromPrimaryDirection;
	public float squareDistanceToTargetLocation;
	public Vector3 endPoint;
}
