/*
 * Covers the rules the job tests rest on: commands given with unusual argument counts, parameter
 * ties and sums, unnested regions, the save-file round trip, a damaged config file, still and
 * background placement, voice-name conversion and screen guards. Most tests build a fresh Story in
 * a temporary folder and drive it with the same click, slide and wait commands as the job tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
	[Fact]
	public void OptionalArgumentsCountOnlyAtTheirExactArgumentCounts()
	{
		var story = new Story("#CHARA_SET=Akari,1_normal,0\n#CHARA_IN=Akari,0\n#CHARA_SORT=300,10,0,0,9\n#STILL=ev01_1\n#SE=se1,1,0,1\n#BGM=bgm01,0\n#BGM_STOP=soon\none");
		story.Do("click LogoSkip", "click StartButton");
		// The still given without a fade time is partway through a fade right after the start
		// button.
		Assert.InRange(Story.Find<Renderer>("ev01").sharedMaterial.GetFloat("_alpha"), 0.01f, 0.99f);
		// The four-argument #SE plays no one-shot.
		Assert.Null(Story.Source("SE1").lastOneShot);
		Assert.Equal(0f, Story.Source("BGM1").volume);
		story.Do("wait 1");
		// The five-argument #CHARA_SORT does not apply the height 10 that the four-argument form
		// in J15 applies.
		Assert.Equal(0f, Story.Find<Transform>("Akari").localPosition.y);
	}

	[Fact]
	public void MinAndMaxKeepTheEarliestOfATieAndParametersAddUp()
	{
		var g = GlobalData.Instance;
		g.SetParam("tieA", 2);
		g.SetParam("tieB", 1);
		g.SetParam("tieB", 1);
		// tieB set to 1 twice ends at 2, so SetParam adds to the stored value.
		Assert.Equal(2f, g.GetParam("tieB"));
		// Both names hold 2, so the tie keeps the earlier index 0.
		Assert.Equal(0, g.GetMaxParam(new List<string> { "tieA", "tieB" }));
		// Index 1 wins, so the unknown name counts strictly below 2; a tie would have kept index
		// 0.
		Assert.Equal(1, g.GetMinParam(new List<string> { "tieA", "unknown", "tieB" }));
		// An empty list yields index 0.
		Assert.Equal(0, g.GetMaxParam(new List<string>()));
	}

	[Fact]
	public void RegionsDoNotNestSoTheFirstEndRegionEndsTheSkip()
	{
		var story = new Story("#REGION=x\n#REGION=y\ninner\n#ENDREGION\nout\n#ENDREGION\nend");
		story.Begin();
		story.Click();
		// The first #ENDREGION also ends the outer skip, so "inner" never reaches the backlog.
		Assert.Equal(new[] { "out", "end" }, Story.Lines);
	}

	[Fact]
	public void SaveDataReadsBackWhatItWrote()
	{
		var file = Path.GetTempFileName();
		// GlobalParam carries a CRLF ending, which must survive Save and LoadString; LocalParam
		// must keep its order.
		new SaveData { Filename = file, Name = "n", Scene = "00001", Line = 7, GlobalParam = "a:1\r\n", LocalParam = { "r1", "r2" } }.Save();
		var read = new SaveData();
		using (var sr = new StreamReader(file)) read.LoadString(sr);
		Assert.Equal(new object[] { "n", "00001", 7, "a:1\r\n" }, new object[] { read.Name, read.Scene, read.Line, read.GlobalParam });
		Assert.Equal(new[] { "r1", "r2" }, read.LocalParam);
	}

	[Fact]
	public void AConfigFileWithATrailingFragmentFallsBackToDefaults()
	{
		var story = new Story("text");
		story.Do("click TitleConfig", "slide MessageSpeed 0.9", "click ConfigClose");
		// The settings, including MessageSpeed 0.9, are written on close; two bytes appended
		// afterwards make the whole file unreadable.
		File.AppendAllText(story.Saved("Config.dat"), "xy");
		story.Restart();
		// After the restart MessageSpeed is the default 0.5, not the saved 0.9.
		Assert.Equal(0.5f, CM.configPanel.config.MessageSpeed);
		Assert.Empty(CM.configPanel.config.CharacterVolumes);
	}

	[Fact]
	public void StillsNamedBaseUnderscoreNumberShareAnImageAndBackgroundsSitBehindAtTheirScale()
	{
		var story = new Story("#STILL=ev01_1,0\n#STILL=ev01_2,0\n#BGIMAGE=bg01,0\none");
		story.Begin();
		// Leaving out stills under a Character keeps only free stills; both ev01 parts share one
		// object named by the part before the underscore.
		Assert.Equal(new[] { "ev01", "BG" }, Object.FindObjectsOfType<StillImage>().Where(s => s.GetComponentInParent<Character>() == null).Select(s => s.name));
		// The second #STILL only swaps the shared object's _NextTex.
		Assert.Equal("ev01_2", Story.Find<Renderer>("ev01").sharedMaterial.GetTexture("_NextTex").name);
		var bg = Story.Find<Transform>("BG_Parent");
		// Compared as strings so the float products match at printed precision.
		Assert.Equal(new Vector3(35.6f * 1.2f, 20 * 1.2f, 1.2f).ToString(), bg.localScale.ToString());
		// The background sits at depth 100, behind ev01's parent at 0.11.
		Assert.Equal(100f, bg.localPosition.z);
		Assert.Equal(0.11f, Story.Find<Transform>("ev01_Parent").localPosition.z);
	}

	[Fact]
	public void VoiceNamesConvertToTheCharacterWhoseVolumeTheyTake()
	{
		var story = new Story("Akari:hi:aka_001\nRen:yo:zzz_001");
		// The rule maps the voice prefix "aka" to Akari, so aka_001 takes Akari's slider; zzz_001
		// matches no rule and plays at full volume.
		CM.audioManager.converter.Add(new NameConvert { From = "aka", To = "Akari" });
		story.Do("click TitleConfig", "slide VolumeAkari 0.3", "click ConfigClose");
		story.Begin();
		Assert.Equal(0.3f, Story.Source("Voice").volume, 3);
		story.Click();
		Assert.Equal(1f, Story.Source("Voice").volume);
	}

	[Fact]
	public void AScreenGuardHoldsClicksBackUntilTheFrameAfterItsRemoval()
	{
		var story = new Story("a\nb");
		story.Begin();
		var g = GlobalData.Instance;
		var guard = new GameObject("guard").transform;
		guard.SetParent(story.Scene.Root.transform);
		g.SetScreenGuard(guard);
		// Setting the same guard twice still needs only one removal before clicks return.
		g.SetScreenGuard(guard);
		Assert.True(g.isTopMostScreenGuard(guard));
		// While the guard is on top, the click does not advance past "a".
		story.Click();
		Assert.Equal("a", Story.Text);
		g.RemoveScreenGuard(guard);
		Assert.False(g.GetEnableScreenButton());
		// Removal alone leaves the screen button off; it comes back only once a frame has run.
		Player.RunFrame();
		Assert.True(g.GetEnableScreenButton());
		story.Click();
		Assert.Equal("b", Story.Text);
	}
}
