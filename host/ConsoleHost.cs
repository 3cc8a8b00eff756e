/*
 * Turns text commands into simulated player input on the running scene and prints only what
 * changed after each one. Execute splits a line into a command word and its arguments and hands
 * them to Player. It then lets Settle seconds of game time pass and calls Report. Report compares
 * the text, speaker name, text window visibility, choices and visible panels against the snapshot
 * held in its fields, and writes one line per difference. Look prints the whole screen in detail
 * and does not advance time. Program calls Start once, before it feeds any line to Execute, so the
 * first report sets the snapshot from the opening state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Plays the scene from commands, one a line, doing what a player's hands do, and tells what
/// changed after each.
/// </summary>
public class ConsoleHost
{
	/// <summary>Game time run after each command, so that what it starts can follow.</summary>
	public const double Settle = 0.25;

	/// <summary>
	/// Printed for any command word not matched in Execute; it lists every word the switch accepts.
	/// </summary>
	const string Help = "commands: (empty line: click) next right wheel N key K hold K release K move X Y resize W H "
		+ "click NAME hover NAME leave NAME slide NAME V pick NAME I wait S look quit";

	readonly TextWriter output;
	/// <summary>
	/// The last reported values. Report writes a line only when the live value differs from these,
	/// then stores the live value.
	/// </summary>
	string shownText = "";
	string shownName = "";
	string shownChoices = "";
	/// <summary>
	/// Starts true, so if the text window is invisible at the first Report, that report prints
	/// "text window: hidden".
	/// </summary>
	bool windowShown = true;
	HashSet<string> shownPanels = new HashSet<string>();

	public ConsoleHost(TextWriter output)
	{
		this.output = output;
	}

	/// <summary>Runs the first frame, then starts the logo.</summary>
	public void Start(Scene scene)
	{
		Player.RunFrame();
		scene.PlayLogo();
		Player.Wait(Settle);
		// This first report only prints what differs from the empty starting snapshot, such as a
		// non-empty text or the logo panels.
		Report();
	}

	/// <returns>false once the game has quit</returns>
	public bool Execute(string line)
	{
		// Splitting on whitespace with empty entries dropped means a blank or all-space line gives
		// no words, and the command becomes "", which is a left click.
		var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		var command = words.Length == 0 ? "" : words[0].ToLowerInvariant();
		// rest is every word after the command; name is every word except the first and the last.
		// For "pick Save Slot 2", name is "Save Slot" and words.Last() is "2".
		var rest = string.Join(" ", words.Skip(1));
		var name = string.Join(" ", words.Skip(1).Take(words.Length - 2));
		try
		{
			switch (command)
			{
				case "": Player.Press(0); break;
				case "next": Player.PressButton("Next"); break;
				case "right": Player.Press(1); break;
				case "wheel": Player.Wheel(Number(rest)); break;
				case "key": Player.Key(Key(rest)); break;
				case "hold": Player.Hold(Key(rest)); break;
				case "release": Player.Release(Key(rest)); break;
				case "move": Player.MoveMouse(Number(words[1]), Number(words[2])); break;
				case "resize": Player.Resize((int)Number(words[1]), (int)Number(words[2])); break;
				case "click": Player.Click(Find(rest)); break;
				case "hover": Player.Hover(Find(rest)); break;
				case "leave": Player.Leave(Find(rest)); break;
				case "slide": Player.Slide(Find(name), Number(words.Last())); break;
				case "pick": Player.Pick(Find(name), (int)Number(words.Last())); break;
				// wait reports after exactly the requested time, without the extra Settle.
				case "wait": Player.Wait(Number(rest)); Report(); return !Player.HasQuit;
				// look and the help text return before the Settle wait, so they never advance game
				// time.
				case "look": Look(); return true;
				case "quit": Application.Quit(); break;
				default: output.WriteLine(Help); return true;
			}
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
		{
			output.WriteLine(e.Message);
			return true;
		}
		Player.Wait(Settle);
		Report();
		return !Player.HasQuit;
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static KeyCode Key(string s)
	{
		// The key name is matched ignoring case, so "space" and "Space" both parse; an empty name
		// throws ArgumentException.
		return (KeyCode)Enum.Parse(typeof(KeyCode), s, true);
	}

	static string F(float f)
	{
		// Up to two decimals, trailing zeros dropped: 0.3333 prints "0.33" and 1.0 prints "1".
		return f.ToString("0.##", CultureInfo.InvariantCulture);
	}

	static string Label(GameObject o)
	{
		// A TextMeshPro label wins over a legacy Text; with neither, null comes back, which never
		// equals a name, so Find skips the object.
		var tmp = o.GetComponentInChildren<TextMeshProUGUI>();
		if (tmp != null) return tmp.text;
		var text = o.GetComponentInChildren<Text>();
		return text == null ? null : text.text;
	}

	/// <summary>An active object by its name; "NAME N" is the N-th of that name; else a button by its label.</summary>
	public static GameObject Find(string name)
	{
		var objects = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).ToList();
		// The lookup goes in three steps. First it tries an exact name. Then it tries a trailing
		// number as an index among objects of the remaining name. Last it tries a button whose
		// label equals the whole string. For "Label 3", an object literally named "Label 3" wins
		// over the third object named "Label".
		var found = objects.FirstOrDefault(o => o.name == name);
		int space = name.LastIndexOf(' '), n;
		if (found == null && space > 0 && int.TryParse(name.Substring(space + 1), out n))
		{
			found = objects.Where(o => o.name == name.Substring(0, space)).Skip(n - 1).FirstOrDefault();
		}
		if (found == null) found = objects.FirstOrDefault(o => o.GetComponent<Button>() != null && Label(o) == name);
		if (found == null) throw new ArgumentException("no object named " + name);
		return found;
	}

	static IEnumerable<string> Panels()
	{
		// The speaker name window and the panel carrying the text-end mark are left out, so they
		// never appear as "shown" or "hidden" lines.
		var panels = UnityEngine.Object.FindObjectsOfType<FadeinPanel>()
			.Where(p => !(p is CharaNameWindow) && p.GetComponent<TextEnd>() == null && p.visible).Select(p => p.name);
		return CM.backlog.BacklogWindow.activeSelf ? panels.Concat(new[] { "Backlog" }) : panels;
	}

	static string Choices()
	{
		return string.Join(" | ", UnityEngine.Object.FindObjectsOfType<SelectButton>().Select(b => b.text));
	}

	static string Text()
	{
		return CM.textWindow.GetComponent<TextMeshProUGUI>().text;
	}

	static string Name()
	{
		// By what is drawn: the replay of a load can leave a shown name window not interactable.
		return CM.nameWindow.GetComponent<CanvasGroup>().alpha > 0 ? CM.nameWindow.GetComponentInChildren<TextMeshProUGUI>().text : "";
	}

	/// <summary>Tells what changed: the text, the name, the text window and the panels shown.</summary>
	void Report()
	{
		// Text() is read twice, so the stored value is the one read after the comparison. The " …"
		// suffix marks text still being typed.
		if (Text() != shownText)
		{
			shownText = Text();
			output.WriteLine("text: " + shownText + (CM.textWindow.isFinished() ? "" : " …"));
		}
		if (Name() != shownName)
		{
			shownName = Name();
			output.WriteLine("name: " + (shownName.Length > 0 ? shownName : "(none)"));
		}
		if ((CM.textWindow.canvasGroup.alpha > 0) != windowShown)
		{
			windowShown = !windowShown;
			output.WriteLine("text window: " + (windowShown ? "shown" : "hidden"));
		}
		if (Choices() != shownChoices)
		{
			shownChoices = Choices();
			// The new choices are stored even when empty, so their disappearance prints nothing.
			if (shownChoices.Length > 0) output.WriteLine("choices: " + shownChoices);
		}
		var panels = new HashSet<string>(Panels());
		// Set differences in both directions: panels that became visible print "shown", panels
		// that vanished print "hidden", and the new set replaces the old.
		foreach (var p in panels.Except(shownPanels)) output.WriteLine("shown: " + p);
		foreach (var p in shownPanels.Except(panels)) output.WriteLine("hidden: " + p);
		shownPanels = panels;
		if (Player.HasQuit) output.WriteLine("quit");
	}

	static string Describe(StillImage still)
	{
		var m = still.GetComponent<Renderer>().sharedMaterial;
		// Describes the texture queued on the material's _NextTex, with _NextSub added after " + "
		// when that one is set.
		var tex = m.GetTexture("_NextTex");
		var sub = m.GetTexture("_NextSub");
		return (tex == null ? "(none)" : tex.name) + (sub == null ? "" : " + " + sub.name)
			+ ", opacity " + F(m.GetFloat("_opacity")) + ", at " + still.transform.position;
	}

	/// <summary>The screen in words.</summary>
	void Look()
	{
		var w = output;
		w.WriteLine("screen: " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " full screen" : " window")
			+ ", cursor " + (Cursor.visible ? "shown" : "hidden"));
		w.WriteLine("panels: " + string.Join(", ", Panels()));
		var window = CM.textWindow;
		w.WriteLine("text window: alpha " + F(window.canvasGroup.alpha) + ", back " + window.textBack.color
			+ ", text \"" + Text() + "\"" + (window.isFinished() ? "" : " (typing)"));
		w.WriteLine("name: " + (Name().Length > 0 ? Name() + " " + CM.nameWindow.fontMaterial.GetColor("_Color") : "(none)"));
		if (Choices().Length > 0) w.WriteLine("choices: " + Choices());
		if (CM.backlog.BacklogWindow.activeSelf)
		{
			foreach (var item in CM.backlog.content.GetComponentsInChildren<TextMeshProUGUI>()) w.WriteLine("log: " + item.text);
		}
		foreach (var still in UnityEngine.Object.FindObjectsOfType<StillImage>())
		{
			// Images under a Character are listed with that character instead, so each still
			// appears once.
			if (still.GetComponentInParent<Character>() == null) w.WriteLine("image " + still.stillName + ": " + Describe(still));
		}
		foreach (var chara in UnityEngine.Object.FindObjectsOfType<Character>())
		{
			// The character itself is a StillImage found by GetComponentsInChildren, so it is
			// excluded. Each mark is named by its group, for example "Manpu1/sweat".
			var marks = chara.GetComponentsInChildren<StillImage>().Where(s => s != chara).Select(s => s.transform.parent.name + "/" + s.name);
			w.WriteLine("character " + chara.stillName + ": " + Describe(chara) + (marks.Any() ? ", marks " + string.Join(" ", marks) : ""));
		}
		foreach (var source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
		{
			// A source that is not playing is still listed if it has a last one-shot clip.
			if (source.isPlaying) w.WriteLine("sound " + source.name + ": " + source.clip.name + ", volume " + F(source.volume) + (source.loop ? ", loop" : ""));
			else if (source.lastOneShot != null) w.WriteLine("sound " + source.name + ": last shot " + source.lastOneShot.name + ", volume " + F(source.volume));
		}
		// Only the first OverlayEffectPPS found across all post-process volumes is described.
		var o = PostProcessManager.instance.volumes.SelectMany(v => v.settings).OfType<OverlayEffectPPS>().FirstOrDefault();
		if (o != null)
		{
			w.WriteLine("overlay: mask " + (o.MaskTex.value == null ? "(fade)" : o.MaskTex.value.name) + " value " + F(o.MaskValue.value)
				+ " rate " + F(o.maskRate.value) + " tiling " + o.Tiling.value + ", fade " + o.fadeColor.value + " alpha " + F(o.fadeAlpha.value)
				+ ", belt " + F(o.BlackBelt.value) + ", filter " + o.multiColor.value + " alpha " + F(o.multiAlpha.value) + ", sepia " + F(o.sepiaAlpha.value));
		}
		var cam = CM.cameraMove;
		w.WriteLine("camera: at " + cam.transform.localPosition + ", field of view " + F(cam.GetComponent<Camera>().fieldOfView)
			+ ", roll " + F(cam.transform.localRotation.roll));
	}
}
