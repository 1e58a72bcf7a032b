/// <summary>
/// Bullet casing types; none is the only member defined here.
/// </summary>
public enum ENUM_bulletCasingType
{
	none,
}
