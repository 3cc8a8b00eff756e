/*
 * Tests saving and settings end to end through the click, slide, right, resize and wait commands:
 * the system save, save slots with thumbnails and pages, loading, auto and quick saves, the config
 * panel and its file, window sizing, and the title and quit dialogs. Saved files are found under
 * the story's data folder with story.Saved. Restart reuses that folder, so what one run wrote is
 * what the next run reads.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs J20 to J27: saving and settings.</summary>
public class SavingTests
{
	/// <summary>
	/// The first TextMeshPro label under a slot holds its number followed by either the save time
	/// or NO DATA.
	/// </summary>
	static string Label(string slot)
	{
		return ConsoleHost.Find(slot).GetComponentInChildren<TextMeshProUGUI>().text;
	}

	[Fact]
	public void J20_TheSystemSaveIsEncryptedAndReadBackAtTheNextStart()
	{
		var story = new Story("#BGM=bgm01\n#BGIMAGE=bg01,0\nhello\n#UNLOCK=s1\n#CLEAR=c1\nend");
		story.Begin();
		story.Click(3);
		// The music name recorded in the system save must not appear in the file's plain text.
		Assert.DoesNotContain("bgm01", File.ReadAllText(story.Saved("SaveData\\System.dat")));
		story.Restart();
		var save = CM.systemSave;
		// The read mark, seen image, heard music, scene and clear entries all survive the restart.
		Assert.True(save.isContainKidoku("00000@@3") && save.isContainCg("bg01") && save.isContainBGM("bgm01"));
		Assert.True(save.isContainScene("s1") && save.isContainClear("c1"));
	}

	[Fact]
	public void J21_ASaveWritesTheSlotAndItsThumbnailAndPagesTurn()
	{
		var story = new Story("#CHOICE=go,k,3,r\npick\nsecond\nthird");
		story.Begin();
		story.Do("click go", "wait 0.5", "click Save");
		// Pressing Save has already written temp.png by the time the save panel shows.
		Assert.True(File.Exists(story.Saved("temp.png")));
		Assert.True(Story.Shown("SavePanel"));
		// A right click while the confirm dialog is up does not close the save panel.
		story.Do("click SaveSlot1", "right");
		Assert.True(Story.Shown("SavePanel"));
		story.Do("click SaveDialogYes");
		Assert.True(File.Exists(story.Saved("SaveData\\P0_1.dat")));
		var png = File.ReadAllBytes(story.Saved("SaveData\\P0_1.thumdat"));
		// In a PNG the IHDR width is a big-endian number in bytes 16 to 19; bytes 18 and 19 give
		// 512, the thumbnail's width.
		Assert.Equal(512, png[18] << 8 | png[19]);
		Assert.Matches(@"^File001_\d{4}/\d\d/\d\d_\d\d:\d\d:\d\d$", Label("SaveSlot1"));
		var thumb = ConsoleHost.Find("SaveSlot1").GetComponentInChildren<RawImage>().texture;

		// The second page is index 1, and its first slot is numbered 010, so the first page held
		// 001 to 009.
		story.Do("click SavePage2");
		Assert.Equal(1, Story.Find<SavePanel>("SavePanel").CurrentPage);
		// The page's thumbnails are released when another page is loaded.
		Assert.Equal("File010_NO DATA", Label("SaveSlot1"));
		// The page's thumbnails are released when another page is loaded.
		Assert.True(thumb == null);
		// From index 1, next, next, prev leaves index 2.
		story.Do("click SaveNext", "click SaveNext", "click SavePrev");
		Assert.Equal(2, Story.Find<SavePanel>("SavePanel").CurrentPage);
		// With no dialog open, a right click closes the panel.
		story.Do("right");
		Assert.False(Story.Shown("SavePanel"));
	}

	[Fact]
	public void J22_LoadReplaysToTheSavedLineWithParametersAndRegions()
	{
		var story = new Story("#CHOICE=go,k,3,r\npick\n#REGION=r\n#BGIMAGE=bg02,0\nAkari:third\n#ENDREGION\nfourth");
		story.Begin();
		story.Do("click go", "wait 0.5", "click Save", "click SaveSlot1", "click SaveDialogYes", "click SaveClose", "wait 0.5");
		story.Click();
		// The save slot holds the line before this one, so loading has a line to go back to.
		Assert.Equal("fourth", Story.Text);
		story.Do("click Title", "click TitleDialogYes", "wait 0.5", "click TitleLoad", "click LoadSlot2");
		// LoadSlot2 holds no save, so its button is disabled and clicking it opens no dialog.
		Assert.False(Story.Find<Button>("LoadSlot2").enabled);
		Assert.False(Story.Shown("LoadDialog"));
		// The text Do returns includes the saved line's speaker, Akari.
		Assert.Contains("name: Akari", story.Do("click LoadSlot1", "click LoadDialogYes", "wait 0.5"));
		Assert.Equal("third", Story.Text);
		// Loading replays the script up to the saved line, so the background set inside region r,
		// the choice's k of 3 and region r itself all return.
		Assert.Equal("bg02", Story.Find<Renderer>("BG").sharedMaterial.GetTexture("_NextTex").name);
		Assert.Equal(3f, GlobalData.Instance.GetParam("k"));
		Assert.Contains("r", GlobalData.Instance.RegionString);
		Assert.False(Story.Shown("LoadPanel"));
		Assert.False(Story.Shown("TitlePanel"));
	}

	[Fact]
	public void J23_ClicksAutoSaveAndContinueShowsOnlyWithAnAutoSave()
	{
		var story = new Story("a\nb\nc");
		// Before any auto save exists the continue button is transparent and no auto-save mark is
		// present.
		Assert.Equal(0f, Story.Find<CanvasGroup>("ContinueButton").alpha);
		Assert.Null(GameObject.Find("AutoSaveMark"));
		story.Begin();
		story.Click(2);
		Assert.True(File.Exists(story.Saved("SaveData\\auto.dat")));

		story = story.Restart();
		Assert.Equal(1f, Story.Find<CanvasGroup>("ContinueButton").alpha);
		Assert.NotNull(GameObject.Find("AutoSaveMark"));
		story.Do("click LogoSkip", "click ContinueButton", "wait 1");
		// Continue resumes at "b", the line on screen when the second click was made, not at "c".
		Assert.Equal("b", Story.Text);
		Assert.False(Story.Shown("TitlePanel"));
	}

	[Fact]
	public void J24_QuickLoadReturnsToTheQuickSave()
	{
		var story = new Story("a\nb\nc");
		story.Begin();
		story.Click();
		story.Do("click QuickSave");
		story.Click();
		Assert.Equal("c", Story.Text);
		story.Do("click QuickLoad", "wait 0.5");
		Assert.Equal("b", Story.Text);

		// A save after the click that completes a typing line returns to that line.
		story = new Story("a\n" + new string('d', 60) + "\ne\nf");
		story.Begin();
		// The first empty command moves to the long line and the second, with no wait between,
		// completes its typing; the quick save follows.
		story.Do("", "", "click QuickSave");
		story.Click(2);
		story.Do("click QuickLoad", "wait 0.5");
		// The load returns to the long line, not to "e".
		Assert.StartsWith("d", Story.Text);
	}

	[Fact]
	public void J25_ConfigChoicesApplyAreSavedOnCloseAndReadAtStart()
	{
		var story = new Story("Akari:v:akari_001\nplain");
		story.Do("click TitleConfig", "click FullScreen");
		Assert.True(Screen.fullScreen);
		// Full screen takes the display's width of 1920.
		Assert.Equal(1920, Screen.width);
		story.Do("click WindowMode", "click Aspect4_3", "wait 0.5");
		Assert.False(Screen.fullScreen);
		// Aspect4_3 in a window gives 1280 wide and 1280 * 3 / 4 = 960 high.
		Assert.Equal(new[] { 1280, 960 }, new[] { Screen.width, Screen.height });
		story.Do("click Cursor10s", "click SkipAll", "click SyncVoiceYes", "slide MessageSpeed 0.8", "slide MasterVolume 0.6", "slide VolumeRen 0.2");
		// The chosen cursor-time button shows the sprite named Selected.
		Assert.Equal("Selected", Story.Find<Image>("Cursor10s").sprite.name);
		// A right click closes the config panel, and closing writes the settings read after the
		// restart.
		story.Do("right");
		Assert.False(Story.Shown("ConfigPanel"));

		story = story.Restart();
		var config = CM.configPanel.config;
		Assert.Equal(new[] { 2, 10 }, new[] { config.Aspect, config.CursorTime });
		story.Do("resize 1000 700", "wait 0.5");
		// The restored 4:3 aspect holds on the next resize: 1000 wide gives 750 high.
		Assert.Equal(new[] { 1000, 750 }, new[] { Screen.width, Screen.height });
		Assert.True(config.SkipALL && config.SyncVoice);
		Assert.Equal(new[] { 0.8f, 0.6f, 0.2f }, new[] { CM.configPanel.MessageSpeed.value, CM.configPanel.MasterVolume.value, Story.Find<Slider>("VolumeRen").value });
		story.Begin();
		Assert.True(Story.Source("Voice").isPlaying);
		story.Click();
		// With SyncVoice on, clicking past a voiced line stops its voice.
		Assert.False(Story.Source("Voice").isPlaying);

		// Each default button acts only after its dialog is confirmed; together they bring back
		// SkipALL false, CursorTime 5, MessageSpeed 0.5 and full volumes.
		story.Do("click Config", "click SystemDefault", "click SystemDefaultDialogYes", "click VolumeDefault", "click VolumeDefaultDialogYes");
		Assert.False(CM.configPanel.config.SkipALL);
		Assert.Equal(5, CM.configPanel.config.CursorTime);
		Assert.Equal(new[] { 0.5f, 1, 1 }, new[] { CM.configPanel.MessageSpeed.value, CM.configPanel.MasterVolume.value, Story.Find<Slider>("VolumeRen").value });
	}

	[Fact]
	public void J26_TheWindowKeepsItsAspectAndFillingTheDisplayGoesFullScreen()
	{
		var story = new Story("text");
		story.Do("resize 1000 700", "wait 0.5");
		// At the starting 16:9 aspect, 1000 wide gives 1000 * 9 / 16 = 562.5, kept as 562.
		Assert.Equal(new[] { 1000, 562 }, new[] { Screen.width, Screen.height });
		story.Do("resize 1920 900", "wait 0.5");
		// A window as wide as the 1920 display becomes full screen at 1080 high.
		Assert.True(Screen.fullScreen);
		Assert.Equal(1080, Screen.height);

		Story.Find<ResizeWindow>("ScreenManager").enabled = true;
		Player.Resize(1600, 500);
		Player.RunFrame();
		// At 1600 wide the kept aspect gives 1600 * 9 / 16 = 900, not the asked-for 500.
		Assert.Equal(900, Screen.height);
	}

	[Fact]
	public void J27_BackToTitleAndQuitAskFirst()
	{
		var story = new Story("a\nb");
		story.Begin();
		story.Click();
		story.Do("click Title");
		Assert.True(Story.Shown("TitleDialog"));
		story.Do("click TitleDialogYes", "wait 0.5");
		Assert.True(Story.Shown("TitlePanel"));
		Assert.Equal(0, CM.interpreter.GetCurrentLine());

		story.Do("quit");
		Assert.True(Story.Shown("QuitDialog"));
		// Quitting asks through a dialog and plays the quit_01 voice as it does.
		Assert.Equal("quit_01", Story.Source("Voice").clip.name);
		story.Do("click QuitDialogNo", "wait 0.5");
		Assert.False(Story.Shown("QuitDialog") || Player.HasQuit);
		story.Do("click TitleQuit", "click QuitDialogYes");
		// From the title, a confirmed quit ends the player.
		Assert.True(Player.HasQuit);
	}
}
