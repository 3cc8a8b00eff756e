/*
 * Builds the playable scene out of code, for a data folder whose resource lists are read from
 * disk. The constructor resets Player, points Application.dataPath at the folder and calls Build.
 * Build makes the systems, stage, text window and panels, then wires the title screen and menu
 * buttons to panels made earlier, so the call order inside Build matters. Templates that
 * components copy at run time sit under an inactive "Prefabs" object. After construction, PlayLogo
 * starts the opening sequence as a coroutine on the logo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VALSATO.ENGINE2D.UI;
using VALSATO.ENGINE2D.UI.Effect;

/// <summary>
/// Builds the game's scene in code, as Unity loads one from a scene file: every object under an
/// inactive root, with the inspector values, links and button listeners the components ask for,
/// then the root activated so that each Awake finds its fields set.
/// </summary>
public class Scene
{
	/// <summary>
	/// Appended to the data folder. Program checks that this folder exists before building, and the
	/// interpreter uses it as both its asset and macro path.
	/// </summary>
	public const string ScriptPath = "/000_Data/Script";

	public readonly GameObject Root;
	/// <summary>
	/// Filled in by Build and used by PlayLogo, so PlayLogo only works on a constructed Scene.
	/// </summary>
	public PlayLogoAnim Logo;

	readonly string dataPath;
	/// <summary>
	/// One pair of sprites is shared as the normal and selected look by the config buttons, the
	/// save and gallery page buttons, and the menu toggles.
	/// </summary>
	readonly Sprite normalSprite = new Sprite { name = "Normal" };
	readonly Sprite selectedSprite = new Sprite { name = "Selected" };
	/// <summary>
	/// Inactive holder for the select button, still, log item and CG tile templates, so those
	/// templates never run or show themselves.
	/// </summary>
	Transform prefabs;

	public Scene(string dataPath)
	{
		// dataPath must be set before Build, because Paths, Names and Scripts read it while the
		// panels are filled.
		Player.Reset();
		Application.dataPath = this.dataPath = dataPath;
		Root = new GameObject("Scene");
		// The root stays inactive during Build, so no component wakes before its fields and links
		// are set.
		Root.SetActive(false);
		Build(Root.transform);
		Root.SetActive(true);
	}

	/// <summary>
	/// Stands in for the logo animation, whose events call PlayLogoAnim's methods in turn: the
	/// movie and the maker voice, the attention voice once that has ended, and the end of the
	/// sequence once the movie has ended. It runs on the logo, so Skip cuts it short.
	/// </summary>
	public void PlayLogo()
	{
		Logo.StartCoroutine(LogoAnimation());
	}

	IEnumerator LogoAnimation()
	{
		Logo.Play("logo");
		Logo.PlayMakerVoice();
		while (CM.audioManager.Voice.isPlaying) yield return null;
		Logo.PlayAttentionVoice();
		while (Logo.mov.visible) yield return null;
		Logo.Skip();
	}

	// ---- helpers ----

	static GameObject Make(string name, Transform parent)
	{
		var go = new GameObject(name);
		// With worldPositionStays false, the child keeps its local position as set, whatever its
		// parent's transform is.
		go.transform.SetParent(parent, false);
		return go;
	}

	static T Make<T>(string name, Transform parent) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	static Button MakeButton(string name, Transform parent, params UnityAction[] onClick)
	{
		var go = Make(name, parent);
		go.AddComponent<Image>();
		var button = go.AddComponent<Button>();
		// Listeners run in the order passed. For example, the title's load button shows the panel
		// and then updates its page.
		foreach (var action in onClick) button.onClick.AddListener(action);
		return button;
	}

	static TextMeshProUGUI MakeLabel(string name, Transform parent, string text = "")
	{
		var label = Make<TextMeshProUGUI>(name, parent);
		label.text = text;
		return label;
	}

	/// <summary>
	/// BlockNext defaults to true; callers pass false for the name window and the logo movie.
	/// </summary>
	static T MakePanel<T>(string name, Transform parent, bool blockNext = true) where T : FadeinPanel
	{
		var panel = Make<T>(name, parent);
		panel.BlockNext = blockNext;
		panel.TimeToFade = 0.3f;
		return panel;
	}

	static MessageDialog MakeDialog(string name, Transform parent)
	{
		var dialog = MakePanel<MessageDialog>(name, parent);
		// Yes and No are named from the dialog, such as "QuitDialogYes", so ConsoleHost.Find can
		// reach each dialog's buttons by a distinct name.
		dialog.TimeToFade = 0.2f;
		dialog.YesButton = MakeButton(name + "Yes", dialog.transform);
		dialog.CancelButton = MakeButton(name + "No", dialog.transform);
		return dialog;
	}

	static Slider MakeSlider(string name, Transform parent, float value)
	{
		var slider = Make<Slider>(name, parent);
		slider.value = value;
		return slider;
	}

	static Renderer AddRenderer(GameObject go, string material)
	{
		var renderer = go.AddComponent<Renderer>();
		// Each renderer gets a fresh named material. ConsoleHost.Describe reads its _NextTex,
		// _NextSub and _opacity values.
		renderer.sharedMaterial = new Material { name = material };
		return renderer;
	}

	/// <summary>The files under an asset folder, as the editor fills a pathList.</summary>
	List<ResourcePath> Paths(string assetPath)
	{
		var dir = dataPath + assetPath;
		// A missing folder gives an empty list instead of an error. Ordinal sorting fixes the
		// order regardless of culture or file system, so "B.png" comes before "a.png".
		if (!Directory.Exists(dir)) return new List<ResourcePath>();
		return Directory.GetFiles(dir, "*.*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
			.Select(f => new ResourcePath(f)).ToList();
	}

	List<string> Names(string assetPath, string prefix)
	{
		// Filters on ResourcePath.Name; an empty prefix keeps every file.
		return Paths(assetPath).Select(p => p.Name).Where(n => n.StartsWith(prefix)).ToList();
	}

	List<string> Scripts()
	{
		var dir = dataPath + ScriptPath;
		// Unlike Paths, this does not check that the folder exists; Program only builds a Scene
		// after finding it.
		return Directory.GetFiles(dir, "*.txt").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal).ToList();
	}

	RandomVoice MakeVoice(string name, Transform parent, string prefix)
	{
		var voice = Make<RandomVoice>(name, parent);
		// Voices are the sound files whose names begin with the prefix, for example "quit" for the
		// quit button's voice.
		voice.voices = Names("/Resources/Sound/Voice", prefix);
		return voice;
	}

	// ---- the scene ----

	void Build(Transform root)
	{
		prefabs = Make("Prefabs", root).transform;
		// The holder is deactivated before any template is added, so no template is ever active.
		prefabs.gameObject.SetActive(false);

		Make<EventSystem>("EventSystem", root);
		// The movie panels come first: they start, and take the left click, before the
		// interpreter, so the click that reaches a MOVIE line does not also end its movie.
		Logo = BuildLogo(root);
		BuildMovie("MoviePanel", root, true);
		var system = Make("System", root).transform;
		var commands = Make<CommandProcessor>("CommandProcessor", system);
		Make<InputManager>("InputManager", system);
		Make<SystemSave>("SystemSave", system);
		var audio = BuildAudio(system);
		var interpreter = Make<Interpreter>("Interpreter", system);
		// Scripts and macros are both read from the one script folder.
		interpreter.AssetPath = interpreter.MacroPath = ScriptPath;
		var screen = Make<ScreenManager>("ScreenManager", system);
		// The window resizing component is present but starts disabled.
		screen.gameObject.AddComponent<ResizeWindow>().enabled = false;
		var quit = Make<WindowQuitButton>("WindowQuit", system);
		// The voice played on quitting is chosen from the "quit" voice files.
		quit.QuitVoice = MakeVoice("QuitVoice", system, "quit");

		var camera = Make<Camera>("Main Camera", root);
		camera.fieldOfView = 30;
		camera.gameObject.layer = 8;
		camera.gameObject.AddComponent<CameraMove>();
		// The overlay uses the main camera's object for post-processing.
		BuildOverlay(root, camera.gameObject);
		BuildStage(root);
		BuildTextWindow(root);

		var choices = Make<SelectButtonPanel>("Choices", root);
		choices.kidokuColor = new Color(0.6f, 0.6f, 0.6f, 1);
		// The choice template is an inactive button with an image and a "Text" label, which
		// SelectButtonPanel copies for each choice.
		choices.button = Make<SelectButton>("SelectButton", prefabs).gameObject;
		choices.button.AddComponent<Image>();
		MakeLabel("Text", choices.button.transform);

		var backlog = BuildBacklog(root);

		var config = BuildConfig(root);
		var title = MakePanel<FadeinPanel>("TitlePanel", root);
		// The title panel starts shown and plays the "title" BGM. The logo also holds it, so the
		// logo can hand over to it when it ends.
		title.InitialStart = true;
		title.BGM = "title";
		Logo.Title = title;
		var savePanel = BuildSavePanel("Save", root, title, false);
		// Save and load panels come from one builder and differ only in prefix and the isLoad
		// flag.
		var loadPanel = BuildSavePanel("Load", root, title, true);
		var quitDialog = MakeDialog("QuitDialog", root);
		quit.quitDialog = quitDialog;
		var extra = BuildExtras(root, title);
		commands.TitlePanel = title;
		commands.ExtraPanel = extra;

		// Title and menu are wired last because their buttons call methods on the load, save,
		// config, extra, backlog and quit panels made above.
		BuildTitle(title, loadPanel, config, extra, quitDialog);
		BuildMenu(root, title, savePanel, loadPanel, config, backlog, quitDialog);

		var debug = Make<DebugInfo>("DebugInfo", root);
		debug.Info = Make<Text>("Info", debug.transform);
		MakeButton("OpenScript", debug.transform, interpreter.OpenCurrentScriptInOtherProgram);
		// The debug panel starts inactive. Its OpenScript button opens the interpreter's current
		// script.
		debug.gameObject.SetActive(false);
		interpreter.DebugInfo = (RectTransform)debug.transform;
	}

	AudioManager BuildAudio(Transform parent)
	{
		var audio = Make<AudioManager>("AudioManager", parent);
		audio.ResourcePath = "/Resources/Sound";
		// The audio manager gets every file under the sound folder, in the ordinal order Paths
		// gives.
		audio.pathList = Paths(audio.ResourcePath);
		audio.buttonSE = "se_click";
		audio.Voice = Make<AudioSource>("Voice", audio.transform);
		audio.BGM1 = Make<AudioSource>("BGM1", audio.transform);
		audio.BGM2 = Make<AudioSource>("BGM2", audio.transform);
		audio.SE1 = Make<AudioSource>("SE1", audio.transform);
		audio.SE2 = Make<AudioSource>("SE2", audio.transform);
		return audio;
	}

	void BuildOverlay(Transform root, GameObject postProcess)
	{
		var overlay = Make<OverlayEffect>("Overlay", root);
		overlay.postProcessGameObject = postProcess;
		overlay.RT = new RenderTexture { name = "Screen" };
		overlay.RT_Back = new RenderTexture { name = "Capture" };
		// The stripe mask is tiled 8 across and 1 down. The plain fade has no mask and is flagged
		// isFade.
		overlay.EffectList = new List<FadeEffect>
		{
			new FadeEffect { EffectName = "fade", ShapeTiling = Vector2.one, isFade = true },
			new FadeEffect { EffectName = "circle", ShapeMask = Resources.Load("Mask/circle") as Texture2D, ShapeTiling = Vector2.one },
			new FadeEffect { EffectName = "stripe", ShapeMask = Resources.Load("Mask/stripe") as Texture2D, ShapeTiling = new Vector2(8, 1) },
		};
	}

	void BuildStage(Transform root)
	{
		var stills = Make<StillManager>("Stills", root);
		stills.AssetPath = "/Resources/Image";
		// Image files are listed up front, and still images are cloned from the inactive template.
		stills.pathList = Paths(stills.AssetPath);
		var template = Make<StillImage>("StillTemplate", prefabs);
		AddRenderer(template.gameObject, "Still");
		stills.template = template;

		var charas = Make<CharacterManager>("Characters", root);
		var faceColors = new[] { new Color(1, 0.6f, 0.7f, 1), new Color(0.6f, 0.8f, 1, 1) };
		foreach (var name in new[] { "Akari", "Ren" })
		{
			var chara = Make<Character>(name, charas.transform);
			chara.stillName = name;
			chara.AssetPath = "/Resources/Chara/" + name;
			chara.pathList = Paths(chara.AssetPath);
			AddRenderer(chara.gameObject, "Chara");
			chara.gameObject.AddComponent<SetZOrder>();
			// Each character gets two groups. Each group holds a sweat and an anger mark and a
			// face anchor at height 200 + 20 × group, which gives 220 and then 240.
			for (int group = 1; group <= 2; group++)
			{
				var manpu = Make("Manpu" + group, chara.transform).transform;
				foreach (var mark in new[] { "sweat", "anger" })
				{
					var still = Make<StillImage>(mark, manpu);
					AddRenderer(still.gameObject, "Manpu");
					// Marks follow the fade of the character they belong to.
					still.GetComponent<ImageFade>().inheritParentFade = true;
				}
				chara.Manpu.Add(manpu);
				var face = Make("Face" + group, chara.transform).transform;
				face.localPosition = new Vector3(0, 200 + 20 * group, 0);
				chara.FacePos.Add(face);
			}
		}
	}

	void BuildTextWindow(Transform root)
	{
		var window = Make<CanvasGroup>("TextWindow", root);
		var textBack = Make<Image>("TextBack", window.transform);
		// The name window is a panel that does not block advancing. Its name text reappears with
		// an effect whenever the name changes.
		var names = MakePanel<CharaNameWindow>("NameWindow", window.transform, false);
		names.fontMaterial = new Material { name = "NameFont" };
		// Speaker names matched here get their own color.
		names.colorList = new List<NameAndColor>
		{
			new NameAndColor { Name = "Akari", col = new Color(1, 0.6f, 0.7f, 1) },
			new NameAndColor { Name = "Ren", col = new Color(0.6f, 0.8f, 1, 1) },
		};
		var nameBack = Make<Image>("NameBack", names.transform);
		MakeLabel("Name", names.transform).gameObject.AddComponent<TMPText_AppearEffect>().eventType = TMPText_AppearEffect.AppearEvent.TEXT_CHANGED;

		var text = Make<TextWindow>("Text", window.transform);
		// Typing speed for the main text.
		text.speed = 40;
		text.canvasGroup = window;
		text.textBack = textBack;
		text.nameBack = nameBack;

		var end = Make<Image>("TextEnd", window.transform).gameObject;
		// The end-of-text mark is also a FadeinPanel with no fade time; ConsoleHost.Panels skips
		// it by its TextEnd component.
		end.AddComponent<FadeinPanel>().TimeToFade = 0;
		var mark = end.AddComponent<TextEnd>();
		mark.NormalColor = Color.white;
		mark.KidokuColor = new Color(0.5f, 0.5f, 1, 1);

		Make<TextSideIcon>("TextSideIcon", window.transform).tmpText = text.GetComponent<TextMeshProUGUI>();
	}

	Backlog BuildBacklog(Transform root)
	{
		var backlog = Make<Backlog>("Backlog", root);
		// The backlog window starts inactive; ConsoleHost reports it as the "Backlog" panel only
		// while it is active.
		backlog.BacklogWindow = Make("BacklogWindow", backlog.transform);
		backlog.content = (RectTransform)Make("Content", backlog.BacklogWindow.transform).transform;
		backlog.BacklogWindow.SetActive(false);
		// Each log entry is copied from this inactive template, which has a text label and a voice
		// replay button.
		var item = Make("LogItem", prefabs);
		MakeLabel("Text", item.transform);
		MakeButton("VoiceButton", item.transform).gameObject.AddComponent<BacklogPlayVoice>();
		backlog.TemplateItem = item;
		return backlog;
	}

	MovieManager BuildMovie(string name, Transform parent, bool blockNext)
	{
		// The main movie panel blocks advancing, while the logo's own movie passes false.
		var movie = MakePanel<MovieManager>(name, parent, blockNext);
		movie.ResourcePath = "/Resources/Movie";
		movie.pathList = Paths(movie.ResourcePath);
		movie.gameObject.AddComponent<AudioSource>();
		movie.raw = Make<RawImage>(name + "Image", movie.transform);
		return movie;
	}

	PlayLogoAnim BuildLogo(Transform root)
	{
		var logo = Make<PlayLogoAnim>("Logo", root);
		logo.MakerVoice = MakeVoice("MakerVoice", logo.transform, "maker");
		logo.AttentionVoice = MakeVoice("AttentionVoice", logo.transform, "attention");
		// The logo has a movie panel of its own, so that Skip takes it away with the logo.
		logo.mov = BuildMovie("LogoMovie", logo.transform, false);
		// A click on LogoSkip runs the same Skip that ends the logo sequence.
		MakeButton("LogoSkip", logo.transform, logo.Skip);
		return logo;
	}

	ConfigPanel BuildConfig(Transform root)
	{
		var config = MakePanel<ConfigPanel>("ConfigPanel", root);
		var t = config.transform;
		config.NormalButtonSprite = normalSprite;
		config.SelectedButtonSprite = selectedSprite;
		config.bt_WindowMode = MakeButton("WindowMode", t);
		config.bt_FullScreen = MakeButton("FullScreen", t);
		config.bt_screen16_9 = MakeButton("Aspect16_9", t);
		config.bt_screen16_10 = MakeButton("Aspect16_10", t);
		config.bt_screen4_3 = MakeButton("Aspect4_3", t);
		config.bt_Cursor5s = MakeButton("Cursor5s", t);
		config.bt_Cursor10s = MakeButton("Cursor10s", t);
		config.bt_CursorAllways = MakeButton("CursorAlways", t);
		config.bt_SkipAll = MakeButton("SkipAll", t);
		config.bt_SkipOnly = MakeButton("SkipRead", t);
		config.bt_SyncVoiceYes = MakeButton("SyncVoiceYes", t);
		config.bt_SyncVoiceNo = MakeButton("SyncVoiceNo", t);
		// Speed sliders start at the middle, 0.5; opacity and volume sliders start full, at 1.
		config.MessageSpeed = MakeSlider("MessageSpeed", t, 0.5f);
		config.AutoSpeed = MakeSlider("AutoSpeed", t, 0.5f);
		config.SkipSpeed = MakeSlider("SkipSpeed", t, 0.5f);
		config.WindowOpacity = MakeSlider("WindowOpacity", t, 1);
		config.MasterVolume = MakeSlider("MasterVolume", t, 1);
		config.BGMVolume = MakeSlider("BGMVolume", t, 1);
		config.SEVolume = MakeSlider("SEVolume", t, 1);
		config.VoiceVolume = MakeSlider("VoiceVolume", t, 1);
		foreach (var name in new[] { "Akari", "Ren" })
		{
			var slider = MakeSlider("Volume" + name, t, 1);
			// num is the list's count before the add, so Akari's slider gets 0 and Ren's gets 1,
			// matching their list positions.
			slider.gameObject.AddComponent<CharacterVolume>().num = config.characterVoiceVolumes.Count;
			config.characterVoiceVolumes.Add(new CharacterVoiceVolume { CharacterName = name, Volume = slider });
		}
		config.SystemDefaultButton = MakeButton("SystemDefault", t);
		config.VolumeDefaultButton = MakeButton("VolumeDefault", t);
		config.DefaultSystemDialog = MakeDialog("SystemDefaultDialog", t);
		config.DefaultVolumeDialog = MakeDialog("VolumeDefaultDialog", t);
		var resolutions = Make<ResolutionCandidate>("Resolution", t);
		resolutions.gameObject.AddComponent<Dropdown>();
		// These are the resolutions offered to the resolution picker.
		resolutions.resolutionList = new List<string> { "1280x720", "1600x900", "1920x1080", "2560x1440", "800x600" };
		MakeButton("ConfigClose", t, config.Hide);
		return config;
	}

	SavePanel BuildSavePanel(string prefix, Transform root, FadeinPanel title, bool isLoad)
	{
		var panel = MakePanel<SavePanel>(prefix + "Panel", root);
		panel.isLoadPanel = isLoad;
		panel.TitleWindow = title;
		panel.NodataTex = new Texture2D(1, 1) { name = "NoData" };
		panel.PageButtonNormal = normalSprite;
		panel.PageButtonSelected = selectedSprite;
		// The dialog hangs from the root, not from the panel.
		panel.dialog = MakeDialog(prefix + "Dialog", root);
		panel.Grid = Make(prefix + "Grid", panel.transform).transform;
		// The grid gets nine slots, each with a thumbnail and a label.
		for (int i = 1; i <= 9; i++)
		{
			var slot = MakeButton(prefix + "Slot" + i, panel.Grid).gameObject;
			slot.AddComponent<SaveButton>();
			slot.AddComponent<EventTrigger>();
			Make<RawImage>("Thumb", slot.transform);
			MakeLabel("Label", slot.transform);
		}
		panel.PageButtonParent = Make(prefix + "Pages", panel.transform).transform;
		for (int i = 1; i <= 10; i++)
		{
			MakeButton(prefix + "Page" + i, panel.PageButtonParent).gameObject.AddComponent<PageButton>();
			// The label goes onto the button just made, found by index, so the page parent must
			// hold only page buttons, added in order.
			MakeLabel("Label", panel.PageButtonParent.GetChild(i - 1));
		}
		MakeButton(prefix + "Next", panel.transform, panel.NextPage);
		MakeButton(prefix + "Prev", panel.transform, panel.PrevPage);
		MakeButton(prefix + "Close", panel.transform, panel.Hide);
		return panel;
	}

	FadeinPanel BuildExtras(Transform root, FadeinPanel title)
	{
		var extra = MakePanel<ExtraPanel>("ExtraPanel", root);
		var cg = BuildGallery(root);
		var music = BuildMusicRoom(root);
		var scenes = MakePanel<FadeinPanel>("ScenePanel", root);
		var dialog = MakeDialog("SceneDialog", root);
		// One replay button per script file, named "Replay" plus the script name. Loading from it
		// hides the scene, extra and title panels.
		foreach (var script in Scripts())
		{
			var replay = MakeButton("Replay" + script, scenes.transform).gameObject;
			replay.AddComponent<EventTrigger>();
			var button = replay.AddComponent<LoadSceneDirectButton>();
			button.ScriptName = button.LockString = script;
			button.dialog = dialog;
			button.ClearPanelOnLoad = new List<FadeinPanel> { scenes, extra, title };
		}
		MakeButton("SceneClose", scenes.transform, scenes.Hide);
		// The gallery button shows the gallery and then turns it to page 0.
		MakeButton("CGGallery", extra.transform, cg.Show, () => cg.ChangePage(0));
		MakeButton("MusicRoom", extra.transform, music.Show);
		MakeButton("SceneReplay", extra.transform, scenes.Show);
		MakeButton("ExtraClose", extra.transform, extra.Hide);
		return extra;
	}

	CGPanel BuildGallery(Transform root)
	{
		var cg = MakePanel<CGPanel>("CGPanel", root);
		cg.AssetPath = "/Resources/Image";
		cg.Thubmnail_AssetPath = "/Resources/Thumb";
		cg.pathList = Paths(cg.AssetPath);
		cg.thumbList = Paths(cg.Thubmnail_AssetPath);
		cg.unknownTex = new Texture2D(1, 1) { name = "Unknown" };
		cg.PageButtonNormal = normalSprite;
		cg.PageButtonSelected = selectedSprite;
		cg.Grid = Make("CGGrid", cg.transform).transform;
		cg.PageButtonParent = Make("CGPages", cg.transform).transform;
		// One page button is made for each of the gallery's pages, numbered from 1.
		for (int i = 1; i <= cg.PageCount; i++)
		{
			MakeButton("CGPage" + i, cg.PageButtonParent).gameObject.AddComponent<PageButton>();
			MakeLabel("Label", cg.PageButtonParent.GetChild(i - 1));
		}
		// A set holds the images that share a name up to their last "_".
		foreach (var set in cg.pathList.Where(p => !p.isSabun).GroupBy(p => p.Name.Contains("_") ? p.Name.Substring(0, p.Name.LastIndexOf('_')) : p.Name))
		{
			int n = cg.CGList.Count;
			// Each set holds every image whose name is the key or starts with the key plus "_",
			// sabun images included, even though sabun images do not start a set.
			var list = cg.pathList.Where(p => p.Name == set.Key || p.Name.StartsWith(set.Key + "_")).ToList();
			cg.CGList.Add(new CGSet
			{
				Name = set.Key,
				PageNumber = n / cg.CgCountInPage,
				Order = n % cg.CgCountInPage,
				thumb = cg.thumbList.FirstOrDefault(p => p.Name == set.Key) ?? list[0],
				list = list,
			});
		}
		var tile = MakeButton("CGTile", prefabs).gameObject;
		tile.AddComponent<CGButton>();
		Make<RawImage>("Thumb", tile.transform);
		cg.TemplateItem = tile;
		MakeButton("CGNext", cg.transform, cg.NextPage);
		MakeButton("CGPrev", cg.transform, cg.PrevPage);
		MakeButton("CGClose", cg.transform, cg.Hide);

		// The full-view slide has a button and a raw image, and links back to the gallery in both
		// directions.
		var slide = MakePanel<CGSlide>("CGSlide", root);
		slide.gameObject.AddComponent<Button>();
		slide.gameObject.AddComponent<RawImage>();
		slide.LockedImage = new Texture2D(1, 1) { name = "Locked" };
		slide.BackPanel = cg;
		cg.CG = slide;
		return cg;
	}

	FadeinPanel BuildMusicRoom(Transform root)
	{
		var music = MakePanel<FadeinPanel>("MusicPanel", root);
		var player = Make<SoundPlayer>("SoundPlayer", music.transform);
		var nowPlaying = Make<Text>("NowPlaying", player.transform);
		Make<Text>("NowPlayingShadow", nowPlaying.transform).gameObject.AddComponent<CopyText>();
		player.PlaySprite = new Sprite { name = "Play" };
		player.PauseSprite = new Sprite { name = "Pause" };
		player.PlayButton = MakeButton("MusicPlay", player.transform);
		player.StopButton = MakeButton("MusicStop", player.transform);
		player.Volume = MakeSlider("MusicVolume", player.transform, 1);
		int n = 0;
		foreach (var bgm in Names("/Resources/Sound/BGM", ""))
		{
			// The increment comes first, so tracks are named from Track1. Each track's BGM name
			// doubles as its display name.
			var track = MakeButton("Track" + ++n, music.transform).gameObject.AddComponent<PlaySound>();
			track.bgmName = track.DisplayName = bgm;
			Make<Text>("Label", track.transform);
		}
		MakeButton("MusicClose", music.transform, music.Hide);
		return music;
	}

	void BuildTitle(FadeinPanel title, SavePanel loadPanel, ConfigPanel config, FadeinPanel extra, MessageDialog quitDialog)
	{
		var t = title.transform;
		var start = MakeButton("StartButton", t, title.HideAndNext);
		// The hover image starts hidden; the start button's ButtonEffect targets it.
		var hover = Make<Image>("StartHover", start.transform).gameObject;
		hover.SetActive(false);
		start.gameObject.AddComponent<ButtonEffect>().targetObject = hover;
		Make<TextRotatorOnButtonHover>("StartLabel", start.transform).button = start;

		// Continue loads automatically and then hides the title. Its ContinueButton checks the
		// load panel against the title's canvas group.
		var cont = MakeButton("ContinueButton", t, loadPanel.AutoLoad, title.Hide);
		cont.gameObject.AddComponent<LayoutElement>();
		var check = cont.gameObject.AddComponent<ContinueButton>();
		check.save = loadPanel;
		check.parentGroup = title.GetComponent<CanvasGroup>();

		MakeButton("TitleLoad", t, loadPanel.Show, loadPanel.UpdatePage);
		MakeButton("TitleConfig", t, config.Show);
		MakeButton("TitleExtra", t, extra.Show);
		MakeButton("TitleQuit", t).gameObject.AddComponent<QuitButton>().dialog = quitDialog;
		// The click sound is added to every button under the title, inactive ones included.
		// Buttons made after this line get none.
		foreach (var button in t.GetComponentsInChildren<Button>(true)) button.gameObject.AddComponent<ButtonSE>();
		Make<AutoSave>("AutoSaveMark", t);

		var mascot = Make<SkinnedMeshRenderer>("TitleMascot", t);
		// The mascot and its mouth each get a named mesh with a set number of blend shapes, 3 and
		// 2, for their motions.
		mascot.sharedMesh = new Mesh { name = "Mascot", blendShapeCount = 3 };
		mascot.gameObject.AddComponent<Motion_Pinpong>();
		var mouth = Make<SkinnedMeshRenderer>("Mouth", mascot.transform);
		mouth.sharedMesh = new Mesh { name = "Mouth", blendShapeCount = 2 };
		mouth.gameObject.AddComponent<Motion_Mouse>();
	}

	void BuildMenu(Transform root, FadeinPanel title, SavePanel savePanel, SavePanel loadPanel, ConfigPanel config, Backlog backlog, MessageDialog quitDialog)
	{
		var menu = Make<CommandArea>("Menu", root);
		menu.gameObject.AddComponent<CanvasGroup>();
		menu.Area = (RectTransform)menu.transform;
		// The menu strip is placed at 640, 40 and sized 1280 by 80.
		menu.Area.localPosition = new Vector3(640, 40, 0);
		menu.Area.sizeDelta = new Vector2(1280, 80);
		var t = menu.transform;
		MakeButton("Save", t, savePanel.Show, savePanel.UpdatePage).gameObject.AddComponent<SaveTempImage>();
		MakeButton("Load", t, loadPanel.Show, loadPanel.UpdatePage);
		MakeButton("QuickSave", t, savePanel.QuickSave).gameObject.AddComponent<QuickSave>();
		MakeButton("QuickLoad", t, loadPanel.QuickLoad);
		// Skip and Auto are toggles sharing the normal and selected sprites.
		foreach (var toggle in new ImageToggleButton[] { MakeButton("Skip", t).gameObject.AddComponent<SkipButton>(), MakeButton("Auto", t).gameObject.AddComponent<AutoButton>() })
		{
			toggle.NormalSprite = normalSprite;
			toggle.OnSprite = selectedSprite;
		}
		MakeButton("Log", t, backlog.Show);
		MakeButton("Config", t, config.Show);
		var back = MakeButton("Title", t).gameObject.AddComponent<TitleBackButton>();
		// Going back to the title asks through its own dialog, which is made under the root.
		back.dialog = MakeDialog("TitleDialog", root);
		back.Title = title;
		MakeButton("Quit", t).gameObject.AddComponent<QuitButton>().dialog = quitDialog;

		var slide = Make<SlidePanel>("SlideMenu", root);
		var frame = Make<SlideUI>("SlideFrame", slide.transform);
		frame.Offset = new TimeVector2();
		frame.alpha = new TimeFloat();
		// The button that opens the slide menu sits in the menu strip, not inside the slide panel.
		MakeButton("SlideOpen", t, slide.Show);
	}
}
