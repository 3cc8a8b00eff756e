using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A story made for a test in a temporary folder, played on the scene the start builds and driven
/// by the start's own commands.
/// </summary>
public sealed class Story
{
	static readonly string[] Assets =
	{
		"Sound/BGM/title.wav", "Sound/BGM/bgm01.wav", "Sound/BGM/bgm02.wav", "Sound/SE/se1.wav", "Sound/SE/se_click.wav",
		"Sound/Voice/akari_001.wav", "Sound/Voice/ren_001.wav", "Sound/Voice/maker_01.wav", "Sound/Voice/attention_01.wav", "Sound/Voice/quit_01.wav",
		"Image/bg01.png", "Image/bg02.png", "Image/ev01_1.png", "Image/ev01_2.png", "Image/ev01_3[0.2&0.1&0.6&0.5].png",
		"Chara/Akari/1_normal.png", "Chara/Akari/2_angry.png", "Chara/Ren/1_normal.png", "Mask/circle.png", "Mask/stripe.png",
	};

	public readonly string Data;
	public readonly StringWriter Out = new StringWriter();
	public readonly Scene Scene;
	readonly ConsoleHost host;

	/// <summary>The first script, 00000, holds the given lines; more scripts go as "name=line|line".</summary>
	public Story(string lines, params string[] scripts) : this(NewData(lines, scripts))
	{
	}

	/// <summary>The game started again on the data folder of an earlier story.</summary>
	public Story Restart()
	{
		return new Story(Data);
	}

	static string NewData(string lines, string[] scripts)
	{
		var data = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "story-" + Path.GetRandomFileName())).FullName;
		Write(data, "00000", lines);
		foreach (var s in scripts) Write(data, s.Substring(0, s.IndexOf('=')), s.Substring(s.IndexOf('=') + 1).Replace('|', '\n'));
		foreach (var a in Assets) File.WriteAllBytes(Asset(data, a), new byte[0]);
		Movie(data, "op", 2);
		Movie(data, "logo", 1);
		return data;
	}

	Story(string data)
	{
		Data = data;
		// GlobalData lives as long as the process, as it does in the game; each story starts anew.
		typeof(GlobalData).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Console.SetOut(Out);
		Scene = new Scene(Data);
		host = new ConsoleHost(Out);
		host.Start(Scene);
	}

	public static string Write(string data, string name, string text)
	{
		var path = Path.Combine(data, "000_Data", "Script", name + ".txt");
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text, Encoding.UTF8);
		return path;
	}

	static string Asset(string data, string name)
	{
		var path = Path.Combine(data, "Resources", name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		return path;
	}

	static void Movie(string data, string name, int seconds)
	{
		var mvhd = new byte[108];
		mvhd[3] = 108;
		Encoding.ASCII.GetBytes("mvhd").CopyTo(mvhd, 4);
		mvhd[22] = 1000 >> 8; mvhd[23] = 1000 & 255;
		mvhd[26] = (byte)(seconds * 1000 >> 8); mvhd[27] = (byte)(seconds * 1000 & 255);
		var moov = new byte[8 + 108];
		moov[3] = 116;
		Encoding.ASCII.GetBytes("moov").CopyTo(moov, 4);
		mvhd.CopyTo(moov, 8);
		File.WriteAllBytes(Asset(data, "Movie/" + name + ".mp4"), moov);
	}

	/// <summary>A WAVE header whose data lasts the given time, at 1000 bytes a second.</summary>
	public static void Sound(string data, string name, int milliseconds)
	{
		var wav = new byte[44];
		Encoding.ASCII.GetBytes("RIFF").CopyTo(wav, 0);
		Encoding.ASCII.GetBytes("WAVEfmt ").CopyTo(wav, 8);
		wav[16] = 16;
		wav[28] = 1000 & 255; wav[29] = 1000 >> 8;
		Encoding.ASCII.GetBytes("data").CopyTo(wav, 36);
		wav[40] = (byte)(milliseconds & 255); wav[41] = (byte)(milliseconds >> 8);
		File.WriteAllBytes(Asset(data, "Sound/" + name + ".wav"), wav);
	}

	/// <summary>Runs the start's commands; returns what they printed and what the game logged.</summary>
	public string Do(params string[] commands)
	{
		int from = Out.ToString().Length;
		foreach (var c in commands) host.Execute(c);
		return Out.ToString().Substring(from);
	}

	/// <summary>Left clicks on the screen, each followed by time enough for a short line to type out.</summary>
	public void Click(int times = 1)
	{
		for (int i = 0; i < times; i++) Do("", "wait 0.5");
	}

	/// <summary>Skips the logo and presses the title's start button; a short first line types out.</summary>
	public string Begin()
	{
		return Do("click LogoSkip", "click StartButton", "wait 0.5");
	}

	public static T Find<T>(string name)
	{
		return ConsoleHost.Find(name).GetComponent<T>();
	}

	public static string Text
	{
		get { return CM.textWindow.GetComponent<TMPro.TextMeshProUGUI>().text; }
	}

	/// <summary>The lines shown so far, as the backlog keeps them.</summary>
	public static List<string> Lines
	{
		get { return (CM.backlog.infoList ?? new List<BacklogInfo>()).Select(i => i.str).ToList(); }
	}

	public static bool Shown(string panel)
	{
		return Find<FadeinPanel>(panel).visible;
	}

	public static AudioSource Source(string name)
	{
		return Find<AudioSource>(name);
	}

	/// <summary>A file the game writes: it joins the data folder and "\\name" as on Windows.</summary>
	public string Saved(string name)
	{
		return Data + "\\" + name;
	}
}
