// Stand-in for Unity's UI, events, event system and scene management, written to run this
// project's scripts outside the Unity player. The host's clicks reach them through Player.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			calls.Add(call);
		}

		public void RemoveAllListeners()
		{
			calls.Clear();
		}

		public void Invoke()
		{
			foreach (var call in calls.ToArray()) call();
		}
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			calls.Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (var call in calls.ToArray()) call(arg0);
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Text : Graphic
	{
		public string text;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;

		/// <summary>
		/// In Unity this property returns the button's target graphic as an Image; this stub
		/// instead looks up an Image component on the same object.
		/// </summary>
		public Image image
		{
			get { return GetComponent<Image>(); }
		}
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
	}

	/// <summary>Ranges from 0 to 1; a changed value calls onValueChanged.</summary>
	public class Slider : Selectable
	{
		[SerializeField] float m_Value;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();

		public float value
		{
			get { return m_Value; }
			set
			{
				value = Mathf.Clamp01(value);
				if (m_Value == value) return;
				m_Value = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Dropdown : Selectable
	{
		public List<string> options = new List<string>();
		[SerializeField] int m_Value;
		public UnityEvent<int> onValueChanged = new UnityEvent<int>();

		public int value
		{
			get { return m_Value; }
			set
			{
				// Unity clamps an out-of-range value into the option range; this stub ignores it
				// and raises no event.
				if (m_Value == value || value < 0 || value >= options.Count) return;
				m_Value = value;
				onValueChanged.Invoke(value);
			}
		}

		public void AddOptions(List<string> options)
		{
			this.options.AddRange(options);
		}
	}

	public class LayoutElement : MonoBehaviour
	{
		public bool ignoreLayout;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		GameObject selected;

		public static EventSystem current { get; set; }

		public GameObject currentSelectedGameObject
		{
			get { return selected; }
		}

		/// <summary>
		/// Unity also sends deselect and select events to the objects involved; this stub only
		/// stores the new object.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected)
		{
			this.selected = selected;
		}

		void OnEnable()
		{
			current = this;
		}
	}

	public class EventTrigger : MonoBehaviour
	{
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem)
		{
		}
	}

	public interface IPointerEnterHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>The scripts name this namespace but call nothing in it.</summary>
	public static class SceneManager
	{
	}
}
