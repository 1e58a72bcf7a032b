// Stand-in for the Prime31 Play Game Services toast placement.

public enum GPGToastPlacement
{
	Bottom
}
