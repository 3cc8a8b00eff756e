/*
 * Checks that picking a size from the config dropdown resizes the window out of full screen, and
 * that the screen manager then trims the height back to the kept aspect.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ResolutionTests
{
	[Fact]
	public void PickingAResolutionSmallerThanTheDisplaySetsTheScreen()
	{
		var story = new Story("text");
		Assert.Equal(new[] { "1280x720", "1600x900", "800x600" }, Story.Find<Dropdown>("Resolution").options);

		story.Do("click TitleConfig");
		// Index 2 is the third option, "800x600", in the list checked above.
		Player.Pick(ConsoleHost.Find("Resolution"), 2);
		Player.RunFrame();
		Assert.Equal(new[] { 800, 600 }, new[] { Screen.width, Screen.height });
		Assert.False(Screen.fullScreen);
		// ScreenManager then keeps the window at its aspect.
		story.Do("wait 1");
		Assert.Equal(new[] { 800, 450 }, new[] { Screen.width, Screen.height });
	}
}
