// Stand-in for Unity's post-processing stack, written to run this project's scripts outside the
// Unity player. Settings only hold the values overridden on them; nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
	public class ParameterOverride<T>
	{
		public T value;
		public bool overrideState;

		public void Override(T x)
		{
			overrideState = true;
			value = x;
		}
	}

	public sealed class BoolParameter : ParameterOverride<bool>
	{
	}

	public sealed class FloatParameter : ParameterOverride<float>
	{
	}

	public sealed class Vector2Parameter : ParameterOverride<Vector2>
	{
	}

	public sealed class ColorParameter : ParameterOverride<Color>
	{
	}

	public sealed class TextureParameter : ParameterOverride<Texture>
	{
	}

	public class PostProcessEffectSettings : ScriptableObject
	{
		public BoolParameter enabled = new BoolParameter();
	}

	public abstract class PostProcessEffectRenderer<T> where T : PostProcessEffectSettings
	{
	}

	public enum PostProcessEvent
	{
		BeforeTransparent,
		BeforeStack,
		AfterStack
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class PostProcessAttribute : Attribute
	{
		/// <summary>
		/// The arguments are dropped; the package's attribute keeps them.
		/// </summary>
		public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem)
		{
		}
	}

	/// <summary>A global volume of settings on a layer.</summary>
	public class PostProcessVolume
	{
		public int layer;
		public float priority;
		public PostProcessEffectSettings[] settings;
	}

	public sealed class PostProcessManager
	{
		public static PostProcessManager instance = new PostProcessManager();

		public readonly List<PostProcessVolume> volumes = new List<PostProcessVolume>();

		/// <summary>
		/// This volume is a plain object kept in this list; the package instead adds a global
		/// volume component to a new game object.
		/// </summary>
		public PostProcessVolume QuickVolume(int layer, float priority, params PostProcessEffectSettings[] settings)
		{
			var volume = new PostProcessVolume { layer = layer, priority = priority, settings = settings };
			volumes.Add(volume);
			return volume;
		}
	}
}
