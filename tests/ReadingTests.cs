/*
 * Each test builds a Story from script text, plays it with clicks, waits, keys and pointer moves,
 * and checks the text shown, panels, audio sources, read marks and logs. Story.Text is the line
 * now shown and Story.Lines the lines shown so far, so multi-line traces assert on their order.
 * Extra arguments of the form name=body add further scripts or macros, with | as a line break. One
 * test runs the built Host.exe in its own process to check input decoding.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs J1 to J13: reading the story.</summary>
public class ReadingTests
{
	[Fact]
	public void J1_TheTitleHoldsClicksBackUntilItsStartButtonPlaysTheFirstScript()
	{
		var story = new Story("first line");
		Assert.True(Story.Shown("TitlePanel"));
		Assert.Contains(new[] { "BGM1", "BGM2" }, s => Story.Source(s).isPlaying && Story.Source(s).clip.name == "title");
		// Until StartButton is pressed, a click after skipping the logo still shows no text.
		story.Do("click LogoSkip", "", "wait 1");
		Assert.Equal("", Story.Text);
		story.Do("click StartButton", "wait 1");
		Assert.False(Story.Shown("TitlePanel"));
		Assert.Equal("first line", Story.Text);
	}

	[Fact]
	public void J2_LinesTypeOutWithNameVoiceAndEndMarkAndAreMarkedRead()
	{
		var story = new Story("Akari:こんにちは、今日はいい天気ですね、本当に:akari_001\nno name here\nStranger:hi\n#GOTO_SCENE=00000");
		// Akari's voice volume is set to 0.5 here, and the Voice source later plays at that
		// volume.
		story.Do("click TitleConfig", "slide MessageSpeed 0.25", "slide VolumeAkari 0.5", "click ConfigClose");
		story.Do("click LogoSkip", "click StartButton", "wait 1");
		// At message speed 0.25, one second types 10 to 13 of the line's 20 characters, and the
		// click then shows the rest.
		Assert.InRange(Story.Text.Length, 10, 13);
		story.Do("");
		Assert.Equal("こんにちは、今日はいい天気ですね、本当に", Story.Text);
		Assert.True(Story.Shown("NameWindow"));
		// Akari's name is drawn in its own colour; later the nameless line hides the window and
		// Stranger's name goes back to white.
		Assert.Equal(new Color(1, 0.6f, 0.7f, 1), CM.nameWindow.fontMaterial.GetColor("_Color"));
		Assert.Equal("akari_001", Story.Source("Voice").clip.name);
		Assert.Equal(0.5f, Story.Source("Voice").volume);
		var end = Story.Find<TextEnd>("TextEnd");
		// The end mark keeps turning, so its roll differs half a second later, and on an unread
		// line it has NormalColor.
		var roll = end.transform.localRotation.roll;
		story.Do("wait 0.5");
		Assert.NotEqual(roll, end.transform.localRotation.roll);
		Assert.True(end.GetComponent<FadeinPanel>().visible);
		Assert.Equal(end.NormalColor, end.GetComponent<Image>().color);

		story.Do("", "wait 1.5");
		Assert.Equal("no name here", Story.Text);
		Assert.False(Story.Shown("NameWindow"));
		story.Click();
		Assert.Equal(Color.white, CM.nameWindow.fontMaterial.GetColor("_Color"));
		// Read marks are keyed by script and line, as in 00000@@2, and the system save file has
		// been written by this point.
		Assert.True(CM.systemSave.isContainKidoku("00000@@2"));
		Assert.True(System.IO.File.Exists(story.Saved("SaveData\\System.dat")));

		// #GOTO_SCENE=00000 restarts the script, so its first line is already read and the end
		// mark shows KidokuColor.
		story.Click();
		Assert.Equal(end.KidokuColor, end.GetComponent<Image>().color);
	}

	[Fact]
	public void J3_MacroLinesAreExpandedAtLoadAndBadOnesAreLogged()
	{
		var story = new Story("start\n$greet=Akari\n$missing=1\n$greet=a,b\nend", "greet=$greet=WHO|WHO:hello");
		Assert.Contains("次のマクロが見つかりませんでした:00000.txt,3行目:$missing=1", story.Out.ToString());
		Assert.Contains("マクロ引数エラー:00000.txt,4行目:$greet=a,b", story.Out.ToString());
		story.Begin();
		story.Click(3);
		// Both bad macro lines are left out of the script that plays.
		Assert.Equal(new[] { "start", "Akari:hello", "end" }, Story.Lines);
	}

	[Fact]
	public void J4_CommentsAndEmptyLinesAreSkippedAndBadCommandsLogged()
	{
		var story = new Story("// note\n\n#FOO=1\n#BGIMAGE\nafter");
		var log = story.Begin();
		Assert.Contains("不明なコマンド: FOO", log);
		Assert.Contains("コマンドエラー:", log);
		Assert.Contains(",File:00000,Line: 4,", log);
		story.Do("wait 1");
		Assert.Equal("after", Story.Text);
	}

	[Fact]
	public void J5_RightClickHidesTheWindowAndTheNextClickBringsItBack()
	{
		var story = new Story("a\nb");
		story.Begin();
		story.Do("wait 1", "right");
		// The first click after a right click only brings the window back, so a stays; the next
		// click advances.
		Assert.Equal(0f, CM.textWindow.canvasGroup.alpha);
		story.Click();
		Assert.Equal(1f, CM.textWindow.canvasGroup.alpha);
		Assert.Equal("a", Story.Text);
		story.Click();
		Assert.Equal("b", Story.Text);
	}

	[Fact]
	public void J6_SkipButtonStopsAtTheFirstUnreadLineAndARightClickStopsIt()
	{
		var story = new Story("one\ntwo\n#REGION_CLEARED=done\nthree\nfour\n#ENDREGION\n#CLEAR=done\n#GOTO_START");
		story.Begin();
		// The first pass skips the REGION_CLEARED block, then #CLEAR=done and #GOTO_START return
		// to the title; on the second pass the block runs, so three is the first unread line,
		// where skip stops and its button turns off.
		story.Click(3);
		story.Do("click StartButton", "wait 1", "click Skip", "wait 1");
		Assert.Equal("three", Story.Text);
		Assert.False(CM.interpreter.GetSkip());
		Assert.False(CM.skipButton.toggle);

		// A large interval keeps skip running long enough to check that a right click stops it.
		CM.interpreter.SkipInterval = 100;
		story.Do("click Skip");
		Assert.True(CM.interpreter.GetSkip());
		story.Do("right");
		Assert.False(CM.interpreter.GetSkip());
	}

	[Fact]
	public void J6_CtrlSkipsAtTheSkipIntervalThroughUnreadLinesUntilAChoice()
	{
		var story = new Story("a\nb\nc\nd\n#CHOICE=x,k,1,r\npick");
		story.Begin();
		CM.interpreter.SkipInterval = 1;
		// Holding Control passes unread lines at the set pace, a and b at once and c 0.4 seconds
		// later, but never passes the choice at pick.
		story.Do("click Config", "slide SkipSpeed 0.5", "click ConfigClose", "wait 0.5", "hold LeftControl");
		Assert.Equal(new[] { "a", "b" }, Story.Lines);
		story.Do("wait 0.4");
		Assert.Equal(new[] { "a", "b", "c" }, Story.Lines);
		story.Do("wait 4");
		Assert.Equal("pick", Story.Text);
		story.Do("wait 2");
		Assert.Equal("pick", Story.Text);
	}

	[Fact]
	public void J6_WithSkipAllTheSkipButtonPassesUnreadLinesAndAChoiceStopsIt()
	{
		var story = new Story("a\nb\nc\n#CHOICE=x,k,1,r\npick");
		// SkipAll lets the skip button pass lines never read; it still halts at the choice's line
		// and switches off.
		story.Do("click TitleConfig", "click SkipAll", "click ConfigClose");
		story.Begin();
		story.Do("click Skip", "wait 1");
		Assert.Equal(new[] { "a", "b", "c", "pick" }, Story.Lines);
		Assert.False(CM.interpreter.GetSkip());
	}

	[Fact]
	public void J7_AutoGoesOnAfterTheIntervalAndExcludesSkip()
	{
		var story = new Story("a\nb\nc");
		story.Begin();
		// Auto waits its interval after the line: still a after two seconds, b after three.
		story.Do("wait 1", "click Auto", "wait 2");
		Assert.Equal("a", Story.Text);
		story.Do("wait 1");
		Assert.Equal("b", Story.Text);

		CM.interpreter.SkipInterval = 100;
		// Skip and auto switch each other off.
		story.Do("click Skip");
		Assert.False(CM.autoButton.toggle);
		story.Do("click Auto");
		Assert.False(CM.skipButton.toggle);
		Assert.False(CM.interpreter.GetSkip());
	}

	[Fact]
	public void J8_WheelUpOpensTheLastFiftyLinesWithVoiceButtons()
	{
		var story = new Story("Akari:hi:akari_001\nRen:yo:ren_001\n" + string.Join("\n", Enumerable.Range(0, 60).Select(i => "l" + i)));
		story.Begin();
		story.Click();
		story.Do("wheel 1");
		var content = Story.Find<Transform>("Content");
		// After one click the backlog holds the two lines read, the first with its speaker's name.
		Assert.Equal(2, content.childCount);
		Assert.Equal("Akari:hi", content.GetChild(0).GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
		story.Do("click VoiceButton");
		Assert.Equal("akari_001", Story.Source("Voice").clip.name);
		story.Do("right");
		Assert.False(CM.backlog.BacklogWindow.activeSelf);
		Assert.Equal("yo", Story.Text);

		// Control-skipping the sixty plain lines fills the backlog to its cap of 50; the second
		// child of the last entry, a line with no voice, is inactive.
		story.Do("hold LeftControl", "wait 3", "release LeftControl", "wheel 1");
		Assert.Equal(50, content.childCount);
		Assert.False(content.GetChild(49).GetChild(1).gameObject.activeSelf);
	}

	[Fact]
	public void J9_AChoiceSetsItsParameterAndRegionAndIsTintedOnceRead()
	{
		var story = new Story("#CHOICE=Sea,dest,1,sea\n#CHOICE=Hill,dest,2,hill\nWhere?\n#REGION=sea\nsea!\n#ENDREGION\n#GOTO_START");
		story.Begin();
		story.Click();
		Assert.Equal("Where?", Story.Text);
		// Two choices make two SelectButtons; clicking Sea sets dest to 1, adds region sea, marks
		// Sea read and removes both buttons.
		Assert.Equal(2, Object.FindObjectsOfType<SelectButton>().Length);
		story.Do("click Sea", "wait 1");
		Assert.Equal(1f, GlobalData.Instance.GetParam("dest"));
		Assert.Contains("sea", GlobalData.Instance.RegionString);
		Assert.True(CM.systemSave.isContainKidoku("Sea"));
		Assert.Empty(Object.FindObjectsOfType<SelectButton>());
		Assert.Equal("sea!", Story.Text);

		story.Do("", "wait 1", "click StartButton", "wait 1");
		var tint = ConsoleHost.Find("Sea").GetComponentInChildren<TMPro.TextMeshProUGUI>().color;
		// On the second pass the read choice's text is tinted 0.6 grey, while the unread one stays
		// white.
		Assert.Equal(new[] { 0.6f, 0.6f, 0.6f }, new[] { tint.r, tint.g, tint.b });
		Assert.Equal(1f, ConsoleHost.Find("Hill").GetComponentInChildren<TMPro.TextMeshProUGUI>().color.r);
	}

	[Fact]
	public void J9_TheStartClicksAChoiceByItsJapaneseLabelInTheCLocale()
	{
		var data = new Story("#CHOICE=海へ行く,dest,1,sea\nどこへ？\n#REGION=sea\n海だ\n#ENDREGION").Data;
		// Runs the built host under mono with the C locale, so the Japanese label and text must
		// pass through explicitly UTF-8 input and output streams.
		var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Host.exe") + "\" \"" + data + "\"")
		{
			UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8,
		};
		start.EnvironmentVariables["LANG"] = start.EnvironmentVariables["LC_ALL"] = "C";
		using (var host = Process.Start(start))
		{
			// UTF8Encoding(false) writes no byte order mark ahead of the first command; closing
			// input gives the host end of input.
			var input = new StreamWriter(host.StandardInput.BaseStream, new UTF8Encoding(false));
			input.Write("click LogoSkip\nclick StartButton\nwait 1\nclick 海へ行く\nwait 1\n");
			input.Close();
			Assert.Contains("text: 海だ", host.StandardOutput.ReadToEnd());
		}
	}

	[Fact]
	public void J10_RegionCommandsRunOrSkipTheirBlocks()
	{
		// After the choice, a is 2 and b is never set: MAX, LESS (2 < 3) and EQUAL run, MIN,
		// GREATER and NOT_EQUAL don't, and region r1 runs while r2 and the uncleared c are
		// skipped.
		var story = new Story("#CHOICE=go,a,2,r1\npick\n#REGION_MAX=a,b\nmax\n#ENDREGION\n#REGION_MIN=a,b\nmin\n#ENDREGION\n"
			+ "#REGION_LESS=a,3\nless\n#ENDREGION\n#REGION_GREATER=a,3\ngreater\n#ENDREGION\n#REGION_EQUAL=a,2\nequal\n#ENDREGION\n"
			+ "#REGION_NOT_EQUAL=a,2\nnot equal\n#ENDREGION\n#REGION=r1\nregion\n#ENDREGION\n#REGION=r2\nr2\n#ENDREGION\n"
			+ "#REGION_CLEARED=c\ncleared\n#ENDREGION\nend");
		story.Begin();
		story.Do("wait 1", "click go", "wait 1");
		story.Click(5);
		Assert.Equal(new[] { "pick", "max", "less", "equal", "region", "end" }, Story.Lines);
	}

	[Fact]
	public void J11_JumpCommandsOpenTheirScriptsAndGotoNgShowsTheExtras()
	{
		// With a at 2 and b unset, each script makes one jump: MAX picks 00001, MIN picks 00002,
		// LESS jumps because 2 < 3, the first GREATER fails and the second passes, EQUAL holds,
		// NOT_EQUAL fails so #GOTO_SCENE runs, and 00009 is never reached.
		var story = new Story("#CHOICE=go,a,2,r\npick\n#GOTO_SCENE_MAX=00001,a,00009,b",
			"00001=one|#GOTO_SCENE_MIN=00002,b,00009,a", "00002=two|#GOTO_SCENE_LESS=00003,a,3",
			"00003=three|#GOTO_SCENE_GREATER=00009,a,3|#GOTO_SCENE_GREATER=00004,a,1", "00004=four|#GOTO_SCENE_EQUAL=00005,a,2",
			"00005=five|#GOTO_SCENE_NOT_EQUAL=00009,a,2|#GOTO_SCENE=00006", "00006=six|#GOTO_NG", "00009=wrong");
		story.Begin();
		story.Do("wait 1", "click go", "wait 1");
		story.Click(5);
		Assert.Equal(new[] { "pick", "one", "two", "three", "four", "five", "six" }, Story.Lines);
		story.Click();
		// #GOTO_NG returns to the title with the extras panel open.
		Assert.True(Story.Shown("TitlePanel"));
		Assert.True(Story.Shown("ExtraPanel"));
	}

	[Fact]
	public void J12_WaitGoesOnByItselfUnlessClickedAndNopAndNoskipStop()
	{
		var story = new Story("#WAIT=1\nafter wait\n#WAIT=3\nclicked\nlater\n#NOP\nnop passed\n#NOSKIP\nend");
		story.Begin();
		// #WAIT=1 shows nothing at first and then moves on by itself; a #WAIT=3 that has been
		// clicked does not advance again after its three seconds.
		Assert.Equal("", Story.Text);
		story.Do("wait 1.5");
		Assert.Equal("after wait", Story.Text);
		story.Click(2);
		story.Do("wait 3");
		Assert.Equal("clicked", Story.Text);
		story.Click(2);
		Assert.Equal("later", Story.Text);
		story.Click();
		Assert.Equal("nop passed", Story.Text);
		// Auto stops at #NOSKIP, switching itself off and leaving nop passed shown.
		story.Do("click Auto", "wait 4");
		Assert.False(CM.autoButton.toggle);
		Assert.Equal("nop passed", Story.Text);
	}

	[Fact]
	public void J13_ClearTextAndUiOpacityAct()
	{
		var story = new Story("Akari:named\n#CLEAR_TEXT\n#NOP\n#UI_OPACITY=0.5,0\nafter");
		story.Begin();
		story.Click();
		// #CLEAR_TEXT leaves a single space and hides the name window; #UI_OPACITY=0.5,0 sets the
		// window's alpha to 0.5.
		Assert.Equal(" ", Story.Text);
		Assert.False(Story.Shown("NameWindow"));
		story.Click();
		Assert.Equal("after", Story.Text);
		Assert.Equal(0.5f, CM.textWindow.canvasGroup.alpha);
	}
}
