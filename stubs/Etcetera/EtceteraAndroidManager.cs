// Stand-in for the Prime31 Etcetera Android event manager: no alert button is ever clicked.
using System;

public class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;
}
