/// <summary>
/// Five gib types, numbered 0 to 4 in declaration order.
/// </summary>
public enum ENUM_gibType
{
	fish,
	crab,
	horror,
	mechanical,
	pinata,
}
