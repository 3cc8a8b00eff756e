/*
 * Tests the natural string order, where digit runs compare by value and letter case is ignored,
 * and checks that after #GOTO_START the start button begins again with the first script by name,
 * 00000.
 */
using System;
using Xunit;

public class ScriptOrderTests
{
	[Fact]
	public void NaturalCompareTakesNumbersByValueAndIgnoresCase()
	{
		var comparer = new LogicalStringComparer();
		Assert.True(comparer.Compare("File2", "File10") < 0);
		Assert.True(comparer.Compare("file10", "File2") > 0);
		Assert.Equal(0, comparer.Compare("ABC", "abc"));
		var names = new[] { "s10", "S2", "s1" };
		Array.Sort(names, comparer);
		Assert.Equal(new[] { "s1", "S2", "s10" }, names);
	}

	[Fact]
	public void AfterGotoStartTheStartButtonPlaysTheFirstScriptByName()
	{
		var story = new Story("first\n#GOTO_START", "00010=ten", "00002=two", "00001=one");
		story.Begin();
		story.Do("wait 1", "", "click StartButton", "wait 1");
		Assert.Equal("first", Story.Text);
	}
}
