/*
 * static frame timing values that any code can read; nothing in this class assigns them, and
 * MGDynamicMesh ages its triangles by deltaP.
 */
using UnityEngine;

public static class MGTime
{
	public static float deltaTime;
	public static float deltaP;
	public static float delta10;
	public static float delta20;
	public static float delta25;
	public static float delta50;
	public static float deltaTimeUnscaled;

	public static float deltaTimeUI;
	public static float deltaPUI;
	public static float delta25UI;
}
