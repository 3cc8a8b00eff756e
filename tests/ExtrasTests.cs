/*
 * Drives the extras screens and tools through Story's clicks, waits, keys and pointer moves, then
 * checks the game objects, audio sources and text that result. The gallery, music room and scene
 * replay depend on what an earlier run marked as seen, heard or unlocked, so several tests play a
 * script or the title first and then open the extras. Edit mode is driven by rewriting script
 * files with later write times and waiting for the reload.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs J28 to J32: extras and tools.</summary>
public class ExtrasTests
{
	[Fact]
	public void J28_TheGalleryShowsSeenSetsAndCyclesThroughThem()
	{
		// Playing this script once marks the still ev01_1 as seen before the gallery opens.
		var story = new Story("#STILL=ev01_1,0\nseen\n#GOTO_START");
		story.Begin();
		story.Click();
		story.Do("click TitleExtra", "click CGGallery");
		var grid = Story.Find<Transform>("CGGrid");
		Assert.Equal(3, grid.childCount);
		// Page 1 has three tiles: the first shows the Unknown image and the third the seen still,
		// while page 2 holds none.
		Assert.Equal("Unknown", grid.GetChild(0).GetComponentInChildren<RawImage>().texture.name);
		Assert.Equal("ev01_1", grid.GetChild(2).GetComponentInChildren<RawImage>().texture.name);
		story.Do("click CGPage2");
		Assert.Equal(0, grid.childCount);
		// Tile 1 was never seen, so clicking it opens no slide; tile 3 is the one that showed
		// ev01_1.
		story.Do("click CGPage1", "click CGTile(Clone) 1");
		Assert.False(Story.Shown("CGSlide"));

		story.Do("click CGTile(Clone) 3");
		var slide = Story.Find<RawImage>("CGSlide");
		Assert.Equal("ev01_1", slide.texture.name);
		// Each click on the slide steps through the set: the next image shows as Locked, and two
		// more clicks wrap back to ev01_1, so this set cycles through three images.
		story.Do("click CGSlide");
		Assert.Equal("Locked", slide.texture.name);
		story.Do("click CGSlide", "click CGSlide");
		Assert.Equal("ev01_1", slide.texture.name);
		// A right click closes both the slide and the gallery panel.
		story.Do("right");
		Assert.False(Story.Shown("CGSlide") || Story.Shown("CGPanel"));
	}

	[Fact]
	public void J28_TheMusicRoomPlaysOnlyMusicHeardBefore()
	{
		var story = new Story("text");
		story.Do("click TitleExtra", "click MusicRoom", "wait 0.5");
		// Track1 has never been heard, so its label is ??? and its button is disabled; the title
		// track was heard on the title screen.
		Assert.Equal("???", Story.Find<Transform>("Track1").GetComponentInChildren<Text>().text);
		Assert.False(Story.Find<Button>("Track1").interactable);
		story.Do("click title");
		var bgm = Story.Source("BGM1");
		Assert.Equal("title", Story.Find<Text>("NowPlaying").text);
		Assert.Equal("title", Story.Find<Text>("NowPlayingShadow").text);
		Assert.True(bgm.isPlaying && bgm.clip.name == "title");
		// MusicPlay toggles: the first click pauses BGM1 and shows the Play sprite, and the second
		// resumes it.
		story.Do("click MusicPlay");
		Assert.False(bgm.isPlaying);
		Assert.Equal("Play", Story.Find<Image>("MusicPlay").sprite.name);
		story.Do("click MusicPlay", "slide MusicVolume 0.5");
		Assert.True(bgm.isPlaying);
		// The slider's 0.5 reaches the source's volume unchanged.
		Assert.Equal(0.5f, bgm.volume);

		// After a story's music in the first source the title's comes in the second; play pauses that.
		story = new Story("#BGM=bgm01,0\ntext");
		story.Begin();
		story.Do("click Title", "click TitleDialogYes", "wait 2", "click TitleExtra", "click MusicRoom", "click MusicPlay");
		Assert.False(Story.Source("BGM2").isPlaying);
		Assert.Equal("Play", Story.Find<Image>("MusicPlay").sprite.name);
	}

	[Fact]
	public void J28_SceneReplayIsLockedUntilUnlockedThenLoadsTheScript()
	{
		// The second argument adds script 00001, which the replay button opens only after
		// #UNLOCK=00001 has run.
		var story = new Story("#UNLOCK=00001\nmain\n#GOTO_START", "00001=replayed");
		story.Do("wait 0.6");
		Assert.False(Story.Find<Button>("Replay00001").interactable);
		story.Begin();
		// Playing through to #GOTO_START runs the unlock and returns to the title.
		story.Click(2);
		story.Do("click TitleExtra", "click SceneReplay", "wait 0.6", "click Replay00001", "click SceneDialogYes", "wait 0.5");
		Assert.Equal("replayed", Story.Text);
		// After confirming, the replayed script's text shows with the title, extras and replay
		// panels all closed.
		Assert.False(Story.Shown("ScenePanel") || Story.Shown("ExtraPanel") || Story.Shown("TitlePanel"));
	}

	[Fact]
	public void J29_TheLogoPlaysItsMovieAndVoicesAndEndsOrIsSkippedIntoTheTitleMusic()
	{
		var story = new Story("text");
		// A new Story starts on the logo movie, playing one of the two logo voices.
		Assert.True(Story.Shown("LogoMovie"));
		Assert.Equal("logo", Story.Find<RawImage>("LogoMovieImage").texture.name);
		Assert.Contains(Story.Source("Voice").clip.name, new[] { "maker_01", "attention_01" });
		CM.audioManager.Reset();
		Story.Source("Voice").Play();
		// Skipping removes the logo, stops the voice and starts the title music in one of the two
		// BGM sources.
		story.Do("click LogoSkip");
		Assert.Null(GameObject.Find("Logo"));
		Assert.False(Story.Source("Voice").isPlaying);
		Assert.Contains(new[] { "BGM1", "BGM2" }, s => Story.Source(s).isPlaying && Story.Source(s).clip.name == "title");

		// A logo that plays out: the attention voice follows the maker voice, then the logo goes
		// and the title's music plays at full volume.
		Story.Sound(story.Data, "Voice/maker_01", 500);
		// With maker_01 given as 500, the restarted logo plays out by itself: half a second in,
		// attention_01 has taken over, and by two seconds the logo is gone.
		story = story.Restart();
		Assert.Equal("maker_01", Story.Source("Voice").clip.name);
		story.Do("wait 0.5");
		Assert.Equal("attention_01", Story.Source("Voice").clip.name);
		story.Do("wait 1.5");
		Assert.Null(GameObject.Find("Logo"));
		Assert.Contains(new[] { "BGM1", "BGM2" }, s => Story.Source(s).volume == 1 && Story.Source(s).clip.name == "title");
	}

	[Fact]
	public void J30_EditModeRereadsChangedScriptsShowsDebugInfoAndReloadsByArrowKeys()
	{
		var story = new Story("#CHOICE=go,k,1,r\none\n#REGION=r\n$m\n#ENDREGION\nthree", "m=$m|macro");
		story.Begin();
		story.Do("click go", "wait 0.5");
		var info = Story.Find<Text>("Info").text;
		Assert.Contains("File:00000,Line: 4", info);
		Assert.Contains("GlobalParams", info);
		Assert.Contains("Locked:", info);

		// A reload inside a choice's region keeps the choice's parameter and region.
		File.SetLastWriteTime(Story.Write(story.Data, "m", "$m\nnew macro"), DateTime.Now.AddMinutes(1));
		// Write times are set in the future so each rewrite counts as newer than the last read,
		// and the 2.6-second waits give edit mode time to notice the change and reload.
		story.Do("wait 2.6");
		Assert.Equal("new macro", Story.Text);
		Assert.Contains("k:1", Story.Find<Text>("Info").text);
		File.SetLastWriteTime(Story.Write(story.Data, "00000", "#CHOICE=go,k,1,r\none\n#REGION=r\nTWO changed\n#ENDREGION\nthree"), DateTime.Now.AddMinutes(1));
		story.Do("wait 2.6");
		Assert.Equal("TWO changed", Story.Text);
		// LeftArrow steps back one line, here to one.
		story.Do("key LeftArrow", "wait 0.5");
		Assert.Equal("one", Story.Text);
		File.SetLastWriteTime(Story.Write(story.Data, "00000", "ONE edited\ntwo\nthree"), DateTime.Now.AddMinutes(2));
		// DownArrow rereads the rewritten script and shows its first line.
		story.Do("key DownArrow", "wait 0.5");
		Assert.Equal("ONE edited", Story.Text);

		// A script cut short before the last line read reloads to its end.
		story.Click(2);
		// The rewrite leaves fewer lines than have already been read, and the reload stops on its
		// last line.
		File.SetLastWriteTime(Story.Write(story.Data, "00000", "short"), DateTime.Now.AddMinutes(3));
		story.Do("wait 2.6");
		Assert.Equal("short", Story.Text);
	}

	[Fact]
	public void J31_UiPartsFollowThePointerTheTextAndTime()
	{
		var story = new Story("Akari:hello");
		// Hovering creates a StartHover object and leaving destroys it.
		story.Do("hover StartButton");
		Assert.NotNull(GameObject.Find("StartHover"));
		story.Do("leave StartButton");
		Assert.Null(GameObject.Find("StartHover"));
		// The menu fades out with the pointer at height 300 and back in at height 40, each within
		// half a second.
		story.Do("move 640 300", "wait 0.5");
		Assert.Equal(0f, Story.Find<CanvasGroup>("Menu").alpha);
		story.Do("move 640 40", "wait 0.5");
		Assert.Equal(1f, Story.Find<CanvasGroup>("Menu").alpha);
		Assert.True(Story.Find<SkinnedMeshRenderer>("TitleMascot").weights.Max() > 0);
		Assert.True(Story.Find<SkinnedMeshRenderer>("Mouth").weights.Max() > 0);

		story.Begin();
		var name = Story.Find<TextMeshProUGUI>("Name");
		// The name is drawn partly transparent and with tightened letter spacing.
		Assert.InRange(name.color.a, 0.5f, 0.99f);
		Assert.InRange(name.characterSpacing, -14f, -1f);
		Assert.Equal(new Vector2(0, 36).ToString(), Story.Find<RectTransform>("TextSideIcon").anchoredPosition.ToString());
		// Setting character moves the icon from its rest position (0, 36) onto a vertex of the
		// text mesh by the next frame.
		Story.Find<VALSATO.ENGINE2D.UI.TextSideIcon>("TextSideIcon").character = 2;
		story.Do("wait 0.1");
		Assert.Equal((Vector2)CM.textWindow.GetComponent<TextMeshProUGUI>().textInfo.meshInfo[0].vertices[9], Story.Find<RectTransform>("TextSideIcon").anchoredPosition);
		story.Do("click Auto");
		Assert.Equal("Selected", Story.Find<Image>("Auto").sprite.name);

		// Opening the slide frame raises it to 1080 and disables the screen buttons; a right click
		// lowers it and enables them again.
		story.Do("click SlideOpen", "wait 1");
		Assert.Equal(1080f, Story.Find<Transform>("SlideFrame").localPosition.y);
		Assert.False(GlobalData.Instance.GetEnableScreenButton());
		story.Do("right", "wait 1");
		Assert.Equal(0f, Story.Find<Transform>("SlideFrame").localPosition.y);
		Assert.True(GlobalData.Instance.GetEnableScreenButton());
	}

	/// <summary>
	/// Empty subclass used only to exercise the singleton base.
	/// </summary>
	class Solo : SingletonMonoBehaviour<Solo>
	{
	}

	[Fact]
	public void J32_ASingletonKeepsItsFirstInstanceAndCrRoundTrips()
	{
		Player.Reset();
		var first = new GameObject("first").AddComponent<Solo>();
		var second = new GameObject("second");
		second.AddComponent<Solo>();
		// After one frame the later Solo component is removed while its game object stays, and
		// Instance is still the first.
		Player.RunFrame();
		Assert.Same(first, Solo.Instance);
		Assert.Null(second.GetComponent<Solo>());
		Assert.NotNull(GameObject.Find("second"));

		// Mixed Japanese and Latin text comes back unchanged from CR.De, and the plain word does
		// not appear in CR.En's output.
		var secret = CR.En("既読 line");
		Assert.DoesNotContain("line", secret);
		Assert.Equal("既読 line", CR.De(secret));
	}
}
