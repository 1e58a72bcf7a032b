/*
 * Plain record for one waypoint: its path ID, node ID and world position.
 */
using UnityEngine;

public class GE_PathWayPoint {
	public int pathID;
	public int nodeID;
	public Vector3 nodePosition;
}
