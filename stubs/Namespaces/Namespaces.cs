// Stand-in for the namespaces that the game imports but takes no type from (a namespace only exists for another assembly through a type in it).

namespace OT
{
	// Only makes the namespace exist.
	internal class NamespacePlaceholder
	{
	}
}

namespace ASTC
{
	// Only makes the namespace exist.
	internal class NamespacePlaceholder
	{
	}
}

namespace GoogleMobileAds.Api
{
	// Only makes the namespace exist (and GoogleMobileAds with it).
	internal class NamespacePlaceholder
	{
	}
}
