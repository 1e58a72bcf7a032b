/*
 * Loads the tutorial map on a reset headless player, checks for a deploy_A tower whose
 * identifierName property equals its group, and for an hq, then expects an unknown map to load as
 * an empty list.
 */
using System.Collections.Generic;
using Xunit;

public class MapLoaderTests
{
	[Fact]
	public void ReadsAMapsObjectsGroupsAndPropertiesAndAMissingMapAsEmpty()
	{
		UnityEngine.HeadlessPlayer.Reset();
		List<GE_MapItem> items = new GE_MapLoader().loadMap("maps/tutorial");

		GE_MapItem deploy = items.Find(i => i.objName == "tower" && i.groupName == "deploy_A");
		Assert.NotNull(deploy);
		Assert.Equal("deploy_A", deploy.properties["identifierName"]);
		Assert.Contains(items, i => i.objName == "hq");

		Assert.Empty(new GE_MapLoader().loadMap("maps/noSuchMap"));
	}
}
