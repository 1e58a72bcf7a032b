/// <summary>
/// Shows a pending-level display while a deferred screen change waits, then carries it out. init
/// publishes this screen through the static instance property. createScreenArrangement clears the
/// screen and its background, reads the continuation name from the custom input value, and flags
/// the menu system as loading. Update adds UI frame time and, once the total passes 4 seconds,
/// either starts a normal or endless mission for "game_normal" or opens the screen with that name.
/// </summary>
public class UI_Screen_LoadingInterstitial : UI_Screen_BaseOTTTDMenuScreen
{
	private static UI_Screen_LoadingInterstitial _instance;

	private float _pendingTimer;

	private string _pendingContinuation = string.Empty;

	public static UI_Screen_LoadingInterstitial instance
	{
		get
		{
			return _instance;
		}
	}

	public override void init(MGCoreSystem inParentSystem)
	{
		base.init(inParentSystem);
		_instance = this;
	}

	protected override void createScreenArrangement()
	{
		destructObjects();
		UI_MenuSystem.instance.DestructBG(true);
		UIO_PendingLevelDisplay uIO_PendingLevelDisplay = createCustomObject<UIO_PendingLevelDisplay>("PendingDisplay");
		uIO_PendingLevelDisplay.LPZ();
		uIO_PendingLevelDisplay.initDisplay();
		_pendingContinuation = readCustomInputVal();
		_pendingTimer = 0f;
		UI_MenuSystem.instance.Loading = true;
	}

	public override void Update()
	{
		base.Update();
		_pendingTimer += MGTime.deltaTimeUI;
		if (!(_pendingTimer > 4f))
		{
			return;
		}
		_pendingTimer = 0f;
		if (_pendingContinuation == "game_normal")
		{
			OTTTDAssets.instance.LoadMissionTextures();
			if (GE_Main.instance.endlessMode)
			{
				GE_Main.instance.startMissionOnSelectedLevel("endless");
			}
			else
			{
				GE_Main.instance.startMissionOnSelectedLevel("normal");
			}
		}
		else
		{
			UI_MenuSystem.instance.openUIScreen(_pendingContinuation, string.Empty);
		}
		_pendingContinuation = string.Empty;
	}
}
