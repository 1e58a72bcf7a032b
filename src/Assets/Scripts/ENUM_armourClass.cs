/// <summary>
/// Seven armour classes numbered 0 to 6, used to pick armour lists.
/// </summary>
public enum ENUM_armourClass
{
	assault = 0,
	bombardier = 1,
	engineer = 2,
	rocketeer = 3,
	recon = 4,
	saboteur = 5,
	scientist = 6,
}
