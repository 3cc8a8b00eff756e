// Stand-in for Unity's engine services (time, input, screen, application, resources, logging),
// written to run this project's scripts outside the Unity player. Values come from the host
// through Player; nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode
	{
		C,
		P,
		DownArrow,
		LeftArrow,
		LeftControl,
		RightControl
	}

	public static class Input
	{
		internal static readonly bool[] down = new bool[3];
		internal static readonly bool[] up = new bool[3];
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> tapped = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		internal static readonly HashSet<string> buttonsUp = new HashSet<string>();
		internal static Vector2 scroll;
		internal static Vector3 mouse;

		/// <summary>Forgets what happened in the frame that ended; held keys and the mouse stay.</summary>
		internal static void Clear()
		{
			Array.Clear(down, 0, down.Length);
			Array.Clear(up, 0, up.Length);
			tapped.Clear();
			keysUp.Clear();
			buttonsUp.Clear();
			scroll = Vector2.zero;
		}

		public static Vector3 mousePosition
		{
			get { return mouse; }
		}

		public static Vector2 mouseScrollDelta
		{
			get { return scroll; }
		}

		public static bool GetMouseButtonDown(int button)
		{
			return down[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return up[button];
		}

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key) || tapped.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return keysUp.Contains(key);
		}

		public static bool GetButtonUp(string buttonName)
		{
			return buttonsUp.Contains(buttonName);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			// Messages go to standard output here, among the host's own printed text, while Unity
			// writes them to its log.
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Application
	{
		/// <summary>The game's data folder; the host sets it.</summary>
		public static string dataPath { get; set; }

		public static event Func<bool> wantsToQuit;

		internal static void Clear()
		{
			wantsToQuit = null;
		}

		/// <summary>Quits only if no wantsToQuit handler says no.</summary>
		public static void Quit()
		{
			if (wantsToQuit != null)
			{
				foreach (Func<bool> handler in wantsToQuit.GetInvocationList())
				{
					if (!handler()) return;
				}
			}
			// Quitting here only sets Player.HasQuit, while Unity closes the player.
			Player.HasQuit = true;
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen { get; set; }
		public static Resolution currentResolution { get; internal set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// The new size applies at once here, while Unity applies a resolution change when the
			// current frame ends.
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class Cursor
	{
		public static bool visible { get; set; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		/// <summary>Loads &lt;dataPath&gt;/Resources/&lt;path&gt;.&lt;ext&gt; as an image, a sound or a movie.</summary>
		public static Object Load(string path)
		{
			path = path.Replace('\\', '/');
			Object found;
			if (cache.TryGetValue(path, out found)) return found;
			var full = Path.Combine(Path.Combine(Application.dataPath, "Resources"), path);
			var dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (var file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
			{
				found = FromFile(file);
				if (found != null) break;
			}
			return cache[path] = found;
		}

		static Object FromFile(string file)
		{
			Object asset = null;
			switch (Path.GetExtension(file).ToLower())
			{
				case ".png":
				case ".jpg":
				case ".jpeg":
					// Images become empty 0 by 0 textures here, unlike Unity, which loads the
					// picture's pixels and size.
					asset = new Texture2D(0, 0);
					break;
				case ".wav":
				case ".ogg":
				case ".mp3":
					asset = new AudioClip { length = WavLength(File.ReadAllBytes(file)) };
					break;
				case ".mp4":
				case ".mov":
					asset = new MovieTexture(Mp4Duration(File.ReadAllBytes(file)));
					break;
			}
			if (asset != null) asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}

		static long BigEndian(byte[] b, int at, int count)
		{
			long v = 0;
			for (int i = 0; i < count; i++) v = (v << 8) | b[at + i];
			return v;
		}

		/// <summary>The length in seconds of a RIFF WAVE file: its data size over its byte rate; 0 for other files.</summary>
		static float WavLength(byte[] b)
		{
			long byteRate = 0;
			for (long p = 12; p + 8 <= b.Length; p += 8 + LittleEndian(b, (int)p + 4))
			{
				string id = Encoding.ASCII.GetString(b, (int)p, 4);
				if (id == "fmt " && p + 20 <= b.Length) byteRate = LittleEndian(b, (int)p + 16);
				if (id == "data" && byteRate > 0) return (float)LittleEndian(b, (int)p + 4) / byteRate;
			}
			return 0;
		}

		static long LittleEndian(byte[] b, int at)
		{
			return b[at] | (long)b[at + 1] << 8 | (long)b[at + 2] << 16 | (long)b[at + 3] << 24;
		}

		/// <summary>The length in seconds that the movie header (moov/mvhd) of an MP4 file gives; 0 without one.</summary>
		internal static float Mp4Duration(byte[] b)
		{
			int p = 0, end = b.Length;
			while (p + 8 <= end)
			{
				long size = BigEndian(b, p, 4);
				string type = Encoding.ASCII.GetString(b, p + 4, 4);
				if (size == 0) size = end - p;
				if (size < 8) return 0;
				if (type == "moov")
				{
					end = (int)Math.Min(end, p + size);
					p += 8;
					continue;
				}
				if (type == "mvhd" && p + 32 <= end)
				{
					int q = p + 12;
					if (b[p + 8] == 1) return (float)BigEndian(b, q + 20, 8) / BigEndian(b, q + 16, 4);
					return (float)BigEndian(b, q + 12, 4) / BigEndian(b, q + 8, 4);
				}
				p += (int)size;
			}
			return 0;
		}
	}

	public static class ScreenCapture
	{
		/// <summary>Writes a blank PNG of the screen's size at the end of the frame.</summary>
		public static void CaptureScreenshot(string filename)
		{
			Player.screenshots.Add(filename);
		}
	}

	public static class Graphics
	{
		/// <summary>
		/// The empty body copies nothing, unlike Unity, which draws the source into the destination
		/// texture.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest)
		{
		}
	}

	public class Coroutine
	{
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
