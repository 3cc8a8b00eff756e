/*
 * Tests the staging commands end to end: backgrounds and stills, characters and their marks, the
 * camera, screen overlay effects, music and sound volumes, and unlock and clear records. Each test
 * writes a script, starts it with Begin, then reads materials, transforms, audio sources or the
 * overlay post-process settings after clicks and waits. Look returns the named renderer's shared
 * material, whose _MainTex, _NextTex, _alpha and _opacity show how far a cross-fade or opacity
 * command has got.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Jobs J14 to J19: pictures, sound and effects.</summary>
public class StageTests
{
	static Material Look(string still)
	{
		return Story.Find<Renderer>(still).sharedMaterial;
	}

	[Fact]
	public void J14_BackgroundsAndStillsFadeMoveAndClearAndAreRecordedAsSeen()
	{
		var story = new Story("#BGIMAGE=bg01,0\n#BGIMAGE=bg02,1\n#BG_MOVE=10,20,0,0\n#STILL=ev01_1,0\n#STILL_MOVE=ev01,5,6,0,0\n"
			+ "#STILL_SIZE=ev01,2,0\n#STILL_OPACITY=ev01,0.5,0\n#STILL_PULSE=ev01,0,1,0,10,3.14159,0\nshown\n#STILL=ev01_3,0\npartial\n"
			+ "#STILL_CLEAR=ev01,0\n#STILL=ev01_2,0\n#STILL_OPACITY=ev01,0,0\ngone\n#STILL_OPACITY=ev01,1,1\nback\n#STILL_CLEAR\ncleared");
		story.Begin();
		// Mid-fade the old image stays in _MainTex, the new one is in _NextTex, and _alpha lies
		// strictly between them.
		Assert.Equal("bg01", Look("BG").GetTexture("_MainTex").name);
		Assert.Equal("bg02", Look("BG").GetTexture("_NextTex").name);
		Assert.InRange(Look("BG").GetFloat("_alpha"), 0.01f, 0.99f);
		story.Do("wait 1");
		// After the one-second fade _alpha has reached 1.
		Assert.Equal(1f, Look("BG").GetFloat("_alpha"));
		Assert.Equal(new Vector3(10, 20, 0), Story.Find<Transform>("BG").localPosition);
		var ev = Story.Find<Transform>("ev01");
		Assert.Equal(Vector3.one * 2, ev.localScale);
		Assert.Equal(0.5f, Look("ev01").GetFloat("_opacity"));
		Assert.Equal(5f, ev.localPosition.x);
		// After the wait, the pulse keeps y between 0.5 and 10 away from the moved-to 6.
		Assert.InRange(Math.Abs(ev.localPosition.y - 6), 0.5f, 10);
		// Each image shown is recorded as seen in the system save.
		Assert.True(new[] { "bg01", "bg02", "ev01_1" }.All(CM.systemSave.isContainCg));

		story.Click();
		// The partial image leaves the base ev01_1 in _NextTex and goes to _NextSub under its full
		// bracketed name.
		Assert.Equal("ev01_1", Look("ev01").GetTexture("_NextTex").name);
		Assert.Equal("ev01_3[0.2&0.1&0.6&0.5]", Look("ev01").GetTexture("_NextSub").name);
		// _NextOffset is the vector the game builds from the bracketed numbers; J16 checks the
		// same vector under a comma-decimal culture.
		Assert.Equal(new Vector4(0.2f, 0.5f, 2.5f, 2.5f).ToString(), Look("ev01").GetVector("_NextOffset").ToString());

		// A still faded out fades back in.
		story.Click(2);
		story.Do("wait 1");
		Assert.Equal(1f, Look("ev01").GetFloat("_opacity"));
		story.Click();
		story.Do("wait 1");
		// #STILL_CLEAR without a name removes every free still, leaving only the background.
		Assert.Equal(new[] { "BG" }, Object.FindObjectsOfType<StillImage>().Where(s => s.GetComponentInParent<Character>() == null).Select(s => s.name));
	}

	[Fact]
	public void J15_CharactersEnterMoveSortPulseCarryMarksAndLeave()
	{
		var story = new Story("#CHARA_SET=Akari,2_angry,0\n#CHARA_IN=Akari,0\n#CHARA_SET=Ren,1_normal,0\n#CHARA_IN=Ren,0\n#CHARA_SORT=300,10,0,0\nshown\n"
			+ "#CHARA_MOVE=Akari,1,2,0.05,0\n#CHARA_UD=Ren,5,3.14159,0\n#CHARA_LR=Akari,5,3.14159,0\n#MANPU_OPACITY=Akari,sweat,1,0\n#MANPU_MOVE=Akari,sweat,3,4,0,0\n#CHARA_SET=Akari,2_angry,0\nmoved\n"
			+ "#MANPU_CLEAR=Akari,0\n#CHARA_OUT=Ren,0\nout\n#CHARA_SET=Ren,1_normal,0\n#CHARA_IN=Ren,0.5\nback");
		story.Begin();
		var akari = Story.Find<Character>("Akari");
		var ren = Story.Find<Character>("Ren");
		Assert.Equal("2_angry", Look("Akari").GetTexture("_NextTex").name);
		// The face anchor follows the image, so 2_angry gives Face2.
		Assert.Equal("Face2", akari.GetFacePos().name);
		// #CHARA_SORT with 300 and 10 spreads the two characters to x -150 and 150 at height 10.
		Assert.Equal(new Vector3(-150, 10, 0), akari.transform.localPosition);
		Assert.Equal(new Vector3(150, 10, 0), ren.transform.localPosition);
		Assert.Equal(1f, Look("Ren").GetFloat("_opacity"));

		story.Click();
		// The move puts Akari at height 2 at once, while the left-right and up-down pulses keep
		// Akari's x off 1 and Ren's y off 10.
		Assert.Equal(2f, akari.transform.localPosition.y);
		Assert.NotEqual(1f, akari.transform.localPosition.x);
		Assert.NotEqual(10f, ren.transform.localPosition.y);
		Assert.Equal("Akari", akari.transform.parent.GetChild(1).name);
		var sweat = akari.Manpu[1].GetChild(0);
		// A face of the same group keeps the shown mark.
		Assert.True(sweat.gameObject.activeSelf);
		Assert.Equal(1f, Look("sweat").GetFloat("_opacity"));
		Assert.Equal(new Vector3(3, 4, 0), sweat.localPosition);

		story.Click();
		// #MANPU_CLEAR hides the mark, and #CHARA_OUT with time 0 deactivates Ren and clears
		// visible.
		Assert.False(sweat.gameObject.activeSelf);
		Assert.False(ren.gameObject.activeSelf);
		Assert.False(ren.visible);

		// A character faded out fades back in.
		story.Click();
		// Set again and faded in over 0.5 seconds, Ren is active and fully opaque once the click's
		// wait has run.
		Assert.True(ren.gameObject.activeSelf);
		Assert.Equal(1f, Look("Ren").GetFloat("_opacity"));
	}

	[Fact]
	public void J16_CameraMovesZoomsRollsFollowsACharacterAndShakes()
	{
		var story = new Story("#CHARA_SET=Akari,1_normal,0\n#CHARA_IN=Akari,0\n#CHARA_MOVE=Akari,100,0,0,0\n#MOVE=10,20,0\n#ZOOM=0.5,0\n#ROLL=0.5,0\none\n"
			+ "#MOVE_TO_CHARA=Akari,0\n#CAMERA_SHAKE=50,1\ntwo");
		story.Begin();
		var cam = CM.cameraMove.transform;
		Assert.Equal(new Vector3(10, 20, 0), cam.localPosition);
		// #ZOOM=0.5 gives a field of view of 20, and #ROLL=0.5 a roll of -15 degrees.
		Assert.Equal(20f, cam.GetComponent<Camera>().fieldOfView);
		Assert.Equal(-15f, cam.localRotation.roll, 3);

		story.Do("");
		Assert.NotEqual(new Vector3(100, 220, 0), cam.localPosition);
		// Right after the click the camera is near its target, within 0.87, but not on it; after
		// the wait it has settled there.
		Assert.InRange((cam.localPosition - new Vector3(100, 220, 0)).magnitude, 0, 0.87f);
		story.Do("wait 1");
		Assert.Equal(new Vector3(100, 220, 0), cam.localPosition);

		// Numbers in scripts and image names are read alike where the system writes 0,5.
		var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
		System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			story = new Story("#ZOOM=0.5,0\n#STILL=ev01_3,0\none");
			story.Begin();
			Assert.Equal(20f, CM.cameraMove.GetComponent<Camera>().fieldOfView);
			Assert.Equal(new Vector4(0.2f, 0.5f, 2.5f, 2.5f).ToString(), Look("ev01").GetVector("_NextOffset").ToString());
		}
		finally
		{
			// Restored in finally so a failed assert does not leave the thread's culture changed
			// for later tests.
			System.Threading.Thread.CurrentThread.CurrentCulture = culture;
		}
	}

	[Fact]
	public void J17_ScreenEffectsReachTheOverlaySettings()
	{
		var story = new Story("#CAMERA_FADEOUT=circle,0.1,0.2,0.3,1\none\n#CAMERA_FADEIN=stripe,1\ntwo\n#CAMERA_FLASH=fade,1,1,1,1,3.14159\n#CAMERA_CAPTURE\n"
			+ "#CAMERA_BLACKBELT=0.4,0\n#CAMERA_FILTER=1,0,0,0.5,0\n#CAMERA_SEPIA=0.7,0\nthree\n#CAMERA_RESET\nfour");
		// Single throws unless there is exactly one volume with one settings entry, the overlay
		// effect every camera command writes.
		var pps = (OverlayEffectPPS)PostProcessManager.instance.volumes.Single().settings.Single();
		story.Begin();
		story.Do("wait 1");
		Assert.Equal("circle", pps.MaskTex.value.name);
		Assert.Equal(10f, pps.maskRate.value);
		Assert.Equal(0f, pps.MaskValue.value);
		Assert.Equal(new Color(0.1f, 0.2f, 0.3f), pps.fadeColor.value);
		Assert.Equal(1f, pps.fadeAlpha.value);

		story.Do("", "wait 1");
		Assert.Equal("stripe", pps.MaskTex.value.name);
		// The stripe's tiling is stretched by the screen's aspect: 8 * 1280 / 720 ≈ 14.22 across
		// and 1 down.
		Assert.Equal(new Vector2(8 * 1280 / 720f, 1).ToString(), pps.Tiling.value.ToString());
		Assert.Equal(1f, pps.MaskValue.value);

		story.Click();
		Assert.Equal(0.3f, pps.BlackBelt.value, 3);
		Assert.Equal(new Color(1, 0, 0), pps.multiColor.value);
		Assert.Equal(0.5f, pps.multiAlpha.value);
		// The flash is over after the wait, leaving a white fade colour at alpha 0.
		Assert.Equal(Color.white, pps.fadeColor.value);
		Assert.Equal(0f, pps.fadeAlpha.value);
		Assert.Equal(0.7f, pps.sepiaAlpha.value);

		story.Click();
		Assert.Equal(new[] { 1, 0.5f, 0, 1, 0 }, new[] { pps.MaskValue.value, pps.BlackBelt.value, pps.multiAlpha.value, pps.fadeAlpha.value, pps.sepiaAlpha.value });
	}

	[Fact]
	public void J18_MusicCrossFadesAndEverySoundScalesWithTheSliders()
	{
		var story = new Story("#BGM=bgm01,0\none\n#BGM=bgm02,1\ntwo\n#BGM_VOLUME=0.5,0\nthree\n#BGM_STOP=0\n#SE=se1,0.5,-1\n#BGM_PLAY=bgm01\nfour\nAkari:voice:akari_001\nlast");
		story.Begin();
		// BGM slider 0.5 times master 0.8 gives each music source 0.4.
		story.Do("click Config", "slide BGMVolume 0.5", "slide MasterVolume 0.8", "click ConfigClose", "wait 0.5");
		var bgm1 = Story.Source("BGM1");
		var bgm2 = Story.Source("BGM2");
		Assert.Equal("bgm01", bgm1.clip.name);
		Assert.Equal(0.4f, bgm1.volume, 3);

		story.Do("");
		Assert.Equal("bgm02", bgm2.clip.name);
		Assert.True(bgm1.isPlaying && bgm2.isPlaying);
		// Mid cross-fade both tracks play, and their volumes add up to the 0.4 target.
		Assert.Equal(0.4f, bgm1.volume + bgm2.volume, 3);
		story.Do("wait 1");
		Assert.Equal(new[] { 0, 0.4f }, new[] { bgm1.volume, bgm2.volume });

		story.Click();
		// #BGM_VOLUME=0.5 halves the track: 0.5 * 0.4 = 0.2.
		Assert.Equal(0.2f, bgm2.volume, 3);
		story.Click();
		Assert.Equal("bgm01", bgm1.clip.name);
		// #BGM_PLAY after the stop brings bgm01 back at 0.4, not the halved 0.2.
		Assert.Equal(0.4f, bgm1.volume, 3);
		var se = Story.Source("SE1");
		Assert.Equal("se1", se.lastOneShot.name);
		// The sound effect gets the same 0.4 scaling, and its -1 pans it fully to the left.
		Assert.Equal(0.4f, se.volume, 3);
		Assert.Equal(-1f, se.panStereo);

		story.Do("click QuickSave");
		story.Click();
		se.lastOneShot = null;
		Story.Source("Voice").Stop();
		story.Do("click QuickLoad");
		// Loading the quick save replays the script without playing the sound effect or the voice
		// again.
		Assert.Null(se.lastOneShot);
		Assert.False(Story.Source("Voice").isPlaying);
	}

	[Fact]
	public void J19_UnlocksAndClearsAreWrittenToTheSystemSaveAtOnce()
	{
		var story = new Story("#UNLOCK_BGM=bgm02\n#CLEAR=x,end2\n#CLEAR=end1\n#UNLOCK=s1\nend");
		// Every call reads System.dat afresh, passing each line through CR.De, so each check sees
		// the file as it stands then.
		Func<string[]> saved = () => File.ReadAllLines(story.Saved("SaveData\\System.dat")).Select(CR.De).ToArray();
		story.Begin();
		// The unlock is already in the file after Begin, before any further click.
		Assert.Contains("bgm02", saved());
		story.Do("");
		Assert.Contains("end2", saved());
		// #CLEAR=x,end2 records end2 but not x.
		Assert.DoesNotContain("x", saved());
		story.Do("");
		Assert.Contains("end1", saved());
		story.Do("");
		Assert.Contains("s1", saved());
	}
}
