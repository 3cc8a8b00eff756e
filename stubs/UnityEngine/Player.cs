// Stand-in for the Unity player loop, written to run this project's scripts outside Unity.
// Player is the host side: the start program and the tests run frames, set the input for the
// next frame, and click, hover, slide or pick on UI objects as the event system would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Player
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<Action> uiEvents = new List<Action>();
		internal static readonly List<string> screenshots = new List<string>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		/// <summary>Game time that each frame adds.</summary>
		public static double step = 1 / 60.0;

		/// <summary>Set once Application.Quit went through.</summary>
		public static bool HasQuit { get; internal set; }

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float time;
		}

		/// <summary>Unloads everything, as a new start of the player would.</summary>
		public static void Reset()
		{
			objects.Clear();
			behaviours.Clear();
			routines.Clear();
			doomed.Clear();
			uiEvents.Clear();
			screenshots.Clear();
			Time.frameCount = 0;
			Time.time = 0;
			Input.Clear();
			Input.held.Clear();
			Input.mouse = Vector3.zero;
			Screen.SetResolution(1280, 720, false);
			Screen.currentResolution = new Resolution { width = 1920, height = 1080 };
			Cursor.visible = true;
			Application.Clear();
			Resources.cache.Clear();
			EventSystem.current = null;
			PostProcessManager.instance = new PostProcessManager();
			HasQuit = false;
		}

		internal static void Register(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb != null) behaviours.Add(mb);
		}

		internal static IEnumerable<Component> Live(Type type)
		{
			foreach (var go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.components)
				{
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
				}
			}
		}

		/// <summary>A method of the class or a base class, most derived first.</summary>
		internal static MethodInfo FindMethod(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo found;
			if (byName.TryGetValue(name, out found)) return found;
			for (var t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1)
					{
						found = m;
						break;
					}
				}
			}
			return byName[name] = found;
		}

		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			var trace = (e.StackTrace ?? "").Split('\n')[0].Trim();
			Debug.LogError(e.GetType().Name + ": " + e.Message + " " + trace);
		}

		/// <summary>Calls a message such as Awake or Update; an exception is logged, as Unity does.</summary>
		internal static void Send(MonoBehaviour mb, string message)
		{
			var m = FindMethod(mb.GetType(), message);
			if (m == null || m.GetParameters().Length != 0) return;
			try
			{
				m.Invoke(mb, null);
			}
			catch (Exception e)
			{
				LogException(e);
			}
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			if (!mb.awakened)
			{
				mb.awakened = true;
				Send(mb, "Awake");
			}
			if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.activeInHierarchy == wasActive) return;
			if (wasActive) Sleep(go);
			else Awaken(go);
		}

		static void Awaken(GameObject go)
		{
			foreach (var c in go.components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb != null) Wake(mb);
			}
			foreach (var child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf) Awaken(child.gameObject);
			}
		}

		static void Sleep(GameObject go)
		{
			foreach (var c in go.components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb == null) continue;
				if (mb.awakened && mb.enabled) Send(mb, "OnDisable");
				routines.RemoveAll(r => r.owner == mb);
			}
			foreach (var child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf) Sleep(child.gameObject);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Advance(r);
			// The returned handle is not linked to the routine; in Unity it identifies the running
			// coroutine, for example so that it can be stopped.
			return new Coroutine();
		}

		static void Advance(Routine r)
		{
			bool more;
			try
			{
				more = r.body.MoveNext();
			}
			catch (Exception e)
			{
				LogException(e);
				more = false;
			}
			if (!more)
			{
				routines.Remove(r);
				return;
			}
			r.frame = Time.frameCount;
			var wait = r.body.Current as WaitForSeconds;
			// Only WaitForSeconds delays a routine; any other value, a yielded Coroutine included,
			// resumes it in the next frame, where Unity would wait for the yielded coroutine to
			// finish.
			r.time = wait == null ? 0 : Time.time + wait.seconds;
		}

		internal static void Destroy(Object o)
		{
			if (!ReferenceEquals(o, null) && !doomed.Contains(o)) doomed.Add(o);
		}

		static void Kill(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (var c in go.components) Kill(c);
			foreach (var child in go.transform.children) Kill(child.gameObject);
		}

		static void Kill(Component c)
		{
			c.destroyed = true;
			var mb = c as MonoBehaviour;
			if (mb == null) return;
			behaviours.Remove(mb);
			routines.RemoveAll(r => r.owner == mb);
		}

		static void EndOfFrame()
		{
			foreach (var file in screenshots)
			{
				// Each screenshot is an empty image of the window size; Unity's capture holds the
				// rendered frame.
				using (var bmp = new System.Drawing.Bitmap(Screen.width, Screen.height))
				{
					bmp.Save(file, System.Drawing.Imaging.ImageFormat.Png);
				}
			}
			screenshots.Clear();
			// Destroying sends OnDisable where due but never OnDestroy, which Unity sends to a
			// destroyed behaviour whose object has been active.
			foreach (var o in doomed.ToArray())
			{
				if (o.destroyed) continue;
				var go = o as GameObject;
				if (go != null)
				{
					if (go.activeInHierarchy) Sleep(go);
					if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
					Kill(go);
					continue;
				}
				var c = o as Component;
				if (c == null)
				{
					o.destroyed = true;
					continue;
				}
				var mb = c as MonoBehaviour;
				if (mb != null && mb.awakened && mb.enabled && c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
				c.gameObject.components.Remove(c);
				Kill(c);
			}
			doomed.Clear();
		}

		/// <summary>Runs one frame: UI events, Start, Update, coroutines, then the end of the frame.</summary>
		public static void RunFrame()
		{
			Time.frameCount++;
			// Time follows the frame count at a fixed step, so 60 frames at 1/60 give exactly 1
			// second; in Unity, time and deltaTime come from the real clock and vary from frame to
			// frame.
			Time.time = (float)(Time.frameCount * step);
			Time.deltaTime = (float)step;

			var events = uiEvents.ToArray();
			uiEvents.Clear();
			foreach (var e in events) e();

			foreach (var mb in behaviours.ToArray())
			{
				if (!mb.destroyed && mb.awakened && !mb.started && mb.enabled && mb.gameObject.activeInHierarchy)
				{
					mb.started = true;
					Send(mb, "Start");
				}
			}
			// Update goes to the behaviours active and enabled when the pass begins: one activated
			// during the pass gets its first Update in the next frame.
			foreach (var mb in behaviours.FindAll(b => !b.destroyed && b.started && b.enabled && b.gameObject.activeInHierarchy))
			{
				if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "Update");
			}
			// No LateUpdate or FixedUpdate is ever sent; Unity sends LateUpdate after the Update
			// pass each frame, and FixedUpdate on its physics steps.
			foreach (var r in routines.ToArray())
			{
				if (routines.Contains(r) && Time.frameCount > r.frame && Time.time >= r.time) Advance(r);
			}
			EndOfFrame();
			Input.Clear();
		}

		/// <summary>Runs frames for the given game time, or until the game quits.</summary>
		public static void Wait(double seconds)
		{
			for (int i = 0; i < Math.Round(seconds / step) && !HasQuit; i++) RunFrame();
		}

		internal static Object Instantiate(Object original)
		{
			// Only a GameObject or a Component can be cloned here, and other objects fail the
			// cast; Unity's Instantiate copies any Object, such as a material.
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var clone = Clone(source, map);
			foreach (var pair in map)
			{
				var from = pair.Key as Component;
				if (from != null && !(from is Transform)) Serialization.Copy(from, (Component)pair.Value, map);
			}
			clone.name = source.name + "(Clone)";
			if (clone.activeSelf) Awaken(clone);
			return map[original];
		}

		static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { active = source.active, layer = source.layer };
			var from = (RectTransform)source.transform;
			var to = (RectTransform)go.transform;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			to.sizeDelta = from.sizeDelta;
			map[source] = go;
			map[from] = to;
			foreach (var c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (var child in source.transform.children)
			{
				var t = Clone(child.gameObject, map).transform;
				t.parentTransform = to;
				to.children.Add(t);
			}
			return go;
		}

		// ---- input and the event system, for the host ----

		/// <summary>A left (0) or right (1) click, pressed and released in the next frame.</summary>
		public static void Press(int button)
		{
			Input.down[button] = Input.up[button] = true;
			if (button == 0) uiEvents.Add(() => Select(null));
		}

		public static void Wheel(float delta)
		{
			Input.scroll = new Vector2(0, delta);
		}

		public static void PressButton(string buttonName)
		{
			Input.buttonsUp.Add(buttonName);
		}

		/// <summary>Pressed and released within the next frame.</summary>
		public static void Key(KeyCode key)
		{
			Input.tapped.Add(key);
			Input.keysUp.Add(key);
		}

		public static void Hold(KeyCode key)
		{
			Input.held.Add(key);
		}

		public static void Release(KeyCode key)
		{
			if (Input.held.Remove(key)) Input.keysUp.Add(key);
		}

		public static void MoveMouse(float x, float y)
		{
			Input.mouse = new Vector3(x, y, 0);
		}

		/// <summary>The size of the display.</summary>
		public static void SetDisplay(int width, int height)
		{
			Screen.currentResolution = new Resolution { width = width, height = height };
		}

		/// <summary>The window dragged to a new size.</summary>
		public static void Resize(int width, int height)
		{
			Screen.SetResolution(width, height, Screen.fullScreen);
		}

		static void Select(GameObject go)
		{
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(go);
		}

		static void Raise(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				LogException(e);
			}
		}

		/// <summary>Takes input only when it and its canvas groups are interactable and it is active.</summary>
		public static bool IsInteractable(Selectable s)
		{
			if (s == null || !s.interactable || !s.enabled || !s.gameObject.activeInHierarchy) return false;
			for (var t = s.transform; t != null; t = t.parent)
			{
				var g = t.gameObject.GetComponent<CanvasGroup>();
				if (g != null && (!g.interactable || !g.blocksRaycasts)) return false;
			}
			return true;
		}

		/// <summary>A left click on the object in the next frame; a button takes it if it is interactable.</summary>
		public static void Click(GameObject go)
		{
			Input.down[0] = Input.up[0] = true;
			uiEvents.Add(() =>
			{
				var button = go.GetComponent<Button>();
				bool takes = IsInteractable(button);
				Select(takes ? go : null);
				if (takes) Raise(button.onClick.Invoke);
			});
		}

		public static void Hover(GameObject go)
		{
			uiEvents.Add(() =>
			{
				foreach (var h in go.GetComponents<IPointerEnterHandler>()) Raise(() => h.OnPointerEnter(new PointerEventData(EventSystem.current)));
			});
		}

		public static void Leave(GameObject go)
		{
			uiEvents.Add(() =>
			{
				foreach (var h in go.GetComponents<IPointerExitHandler>()) Raise(() => h.OnPointerExit(new PointerEventData(EventSystem.current)));
			});
		}

		public static void Slide(GameObject go, float value)
		{
			uiEvents.Add(() =>
			{
				var slider = go.GetComponent<Slider>();
				if (IsInteractable(slider)) Raise(() => slider.value = value);
			});
		}

		public static void Pick(GameObject go, int index)
		{
			uiEvents.Add(() =>
			{
				var dropdown = go.GetComponent<Dropdown>();
				if (IsInteractable(dropdown)) Raise(() => dropdown.value = index);
			});
		}
	}

	/// <summary>Which fields Unity would serialise, for Instantiate and for new components.</summary>
	static class Serialization
	{
		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (var t = type; t != typeof(Component); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (IsSerializable(f.FieldType)) yield return f;
				}
			}
		}

		/// <summary>Lists, arrays and strings that the class leaves null start empty.</summary>
		public static void FillEmpty(Component c)
		{
			foreach (var f in Fields(c.GetType()))
			{
				if (f.GetValue(c) != null) continue;
				var t = f.FieldType;
				if (t == typeof(string)) f.SetValue(c, "");
				else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && !typeof(Object).IsAssignableFrom(t)) f.SetValue(c, Activator.CreateInstance(t));
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			var o = value as Object;
			Object mapped;
			if (o != null && map.TryGetValue(o, out mapped)) return mapped;
			var array = value as Array;
			if (array != null)
			{
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			var list = value as IList;
			if (list != null)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}

		public static void Copy(Component from, Component to, Dictionary<Object, Object> map)
		{
			foreach (var f in Fields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map));
			var b = from as Behaviour;
			if (b != null) ((Behaviour)to).enabled = b.enabled;
		}
	}
}
