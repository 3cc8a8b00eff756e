// Stand-in for Unity's assets and rendering, audio and camera components, written to run this
// project's scripts outside the Unity player. They only hold their state: nothing is drawn or
// played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public int width;
		public int height;
		internal byte[] data;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public bool LoadImage(byte[] data)
		{
			this.data = data;
			return data != null && data.Length > 0;
		}
	}

	public class RenderTexture : Texture
	{
	}

	public class Sprite : Object
	{
	}

	/// <summary>A movie clip; its length is read from the file.</summary>
	public class MovieTexture : Texture
	{
		public MovieTexture(float duration)
		{
			this.duration = duration;
			audioClip = new AudioClip { length = duration };
		}

		public float duration { get; private set; }
		public AudioClip audioClip { get; private set; }

		public override string name
		{
			get { return base.name; }
			set
			{
				base.name = value;
				audioClip.name = value;
			}
		}

		/// <summary>Nothing is drawn; the movie's sound is the clip that an AudioSource plays.</summary>
		public void Play()
		{
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			properties = new Dictionary<string, object>(source.properties);
		}

		T Get<T>(string property)
		{
			object v;
			return properties.TryGetValue(property, out v) ? (T)v : default(T);
		}

		public void SetColor(string property, Color value)
		{
			properties[property] = value;
		}

		public Color GetColor(string property)
		{
			return Get<Color>(property);
		}

		public void SetTexture(string property, Texture value)
		{
			properties[property] = value;
		}

		public Texture GetTexture(string property)
		{
			return Get<Texture>(property);
		}

		public void SetVector(string property, Vector4 value)
		{
			properties[property] = value;
		}

		public Vector4 GetVector(string property)
		{
			return Get<Vector4>(property);
		}

		public void SetFloat(string property, float value)
		{
			properties[property] = value;
		}

		public float GetFloat(string property)
		{
			return Get<float>(property);
		}
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		bool ownMaterial;

		/// <summary>On first use the renderer takes its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial && sharedMaterial != null)
				{
					sharedMaterial = new Material(sharedMaterial);
					ownMaterial = true;
				}
				return sharedMaterial;
			}
		}
	}

	public class Mesh : Object
	{
		public int blendShapeCount;
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public float[] weights = new float[0];

		public void SetBlendShapeWeight(int index, float value)
		{
			if (weights.Length <= index) Array.Resize(ref weights, index + 1);
			weights[index] = value;
		}
	}

	public class AudioClip : Object
	{
		/// <summary>Seconds; 0 when the file does not tell.</summary>
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public float panStereo;
		public float pitch = 1;

		/// <summary>The clip of the last PlayOneShot.</summary>
		public AudioClip lastOneShot;

		bool playing;
		float playedUntil;

		/// <summary>A clip that does not loop ends after its length.</summary>
		public bool isPlaying
		{
			get { return playing && (loop || clip.length <= 0 || Time.time < playedUntil); }
		}

		public void Play()
		{
			playing = clip != null;
			if (playing) playedUntil = Time.time + clip.length;
		}

		public void Stop()
		{
			playing = false;
		}

		public void Pause()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			lastOneShot = clip;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return Activator.CreateInstance<T>();
		}
	}
}
