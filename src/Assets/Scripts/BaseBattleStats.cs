/// <summary>
/// Holds the EL_SimpleStats enum, whose only member here is none.
/// </summary>
public class BaseBattleStats
{
	public enum EL_SimpleStats
	{
		none,
	}
}
