/*
 * An enemy holding four arm references; init and Update only call the base enemy.
 */
using UnityEngine;

public class GE_Shanktopus : GE_BaseEnemy
{
    public GE_ShanktopusArm leftArm1, leftArm2, rightArm1, rightArm2;

    public override void init()
    {
        base.init();

    }

    public override void Update()
    {
        base.Update();
    }
}
