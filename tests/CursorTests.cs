/*
 * Checks that the cursor hides after the rest chosen in the config, shows again on movement, and
 * stays shown with Always.
 */
using UnityEngine;
using Xunit;

public class CursorTests
{
	[Fact]
	public void CursorHidesAfterTheChosenRestAndShowsWhenTheMouseMoves()
	{
		var story = new Story("text");
		story.Do("click TitleConfig", "click Cursor5s", "move 10 10", "wait 4");
		Assert.True(Cursor.visible);
		story.Do("wait 1");
		Assert.False(Cursor.visible);
		story.Do("move 20 20");
		Assert.True(Cursor.visible);

		// Even after 30 idle seconds the Always setting keeps the cursor shown.
		story.Do("click CursorAlways", "wait 30");
		Assert.True(Cursor.visible);
	}
}
