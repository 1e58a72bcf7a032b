/*
 * Level info for endless mode, adding a star unlock threshold and per-star wave counts.
 */
using UnityEngine;

public class GE_EndlessLevelInfo : GE_LevelInfo
{
    public int starsToUnlock;
    public int[] wavesForStars;
	
}
