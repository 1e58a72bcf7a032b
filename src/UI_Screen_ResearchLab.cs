/*
 * Placeholder research lab screen: createScreenArrangement builds nothing, and the proceed handler
 * ignores both press phases.
 */
using UnityEngine;

public class UI_Screen_ResearchLab : UI_Screen_BaseOTTTDMenuScreen
{
	public UI_Screen_ResearchLab() 
	{
	}

	protected override void createScreenArrangement()
	{

	}

	private void proceed(MGUIInteraction uiInteraction)
	{
		if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down)
		{
		}
		else if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
		{
		}
	}

	public override void closeScreen()
	{
		base.closeScreen();
	}
	
	public override void Update()
	{
		base.Update();
	}
}
