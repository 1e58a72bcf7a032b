/// <summary>
/// Six weapon classes numbered 0 to 5, each mapped to a prefab list.
/// </summary>
public enum ENUM_weaponClass
{
	pistol = 0,
	machineGun = 1,
	sniper = 2,
	rocketLauncher = 3,
	mortar = 4,
	heavy = 5,
}
