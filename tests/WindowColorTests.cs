/*
 * Tests that #UI_COLOR and the window opacity slider both tint the text and name backgrounds, and
 * that #GOTO_START brings back the default colour, still scaled by the opacity.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WindowColorTests
{
	[Fact]
	public void UiColorAndWindowOpacityReachBothBackgroundsUntilAReset()
	{
		var story = new Story("#UI_COLOR=255,0,0,128\nred\n#GOTO_START");
		story.Begin();
		story.Do("click Config", "slide WindowOpacity 0.5", "click ConfigClose", "wait 0.5");
		foreach (var back in new[] { "TextBack", "NameBack" })
		{
			var c = Story.Find<Image>(back).color;
			Assert.Equal(new[] { 1f, 0f, 0f }, new[] { c.r, c.g, c.b });
			// Alpha 128 / 255 ≈ 0.502, times opacity 0.5, is about 0.25.
			Assert.Equal(0.25f, c.a, 2);
		}

		story.Do("", "wait 1");
		var reset = Story.Find<Image>("TextBack").color;
		Assert.Equal(new Color(0, 144 / 255f, 170 / 255f, 200 / 255f * 0.5f).ToString(), reset.ToString());
	}
}
