/*
 * Cross-fades between two texture sets on the renderer's material. SetImage makes the pending set
 * current and starts a timed Blend toward the new set. Opacity, multiplied by a parent ImageFade's
 * opacity when inheritParentFade is set, controls overall transparency. Each frame, Update pushes
 * these values into the material and deactivates the object when the combined opacity is exactly
 * zero, unless AlwaysEnable is set.
 */
using UnityEngine;

public class ImageFade : MonoBehaviour
{
	public TimeFloat Blend = new TimeFloat();
	public TimeFloat Opacity = new TimeFloat(1);

	Material mat;

	Texture2D CurrentTex, NextTex;
	Texture2D CurrentSub, NextSub;

	Vector4 CurrentOffset;
	Vector4 NextOffset;

	public bool AlwaysEnable;

	public bool inheritParentFade;
	ImageFade ParentFade;
	float ParentOpacity;

	void Start()
	{
		mat = GetComponent<Renderer> ().material;

		if (inheritParentFade)
		{
			// The search starts at the parent, so this component itself is never picked.
			ParentFade = transform.parent.GetComponentInParent<ImageFade> ();
		}
	}

	public void SetImage(Texture2D tex, Texture2D sub,Vector4 offset, float timeToFade = 0)
	{
		Blend.Start (timeToFade);

		// The previous target becomes the image faded away from.
		CurrentTex = NextTex;
		CurrentSub = NextSub;
		CurrentOffset = NextOffset;

		// With no fade time, current and next both take the new images and Blend is set to 1, so
		// the switch is immediate.
		if (timeToFade == 0) {
			CurrentTex = tex;
			CurrentSub = sub;
			CurrentOffset = offset;
			Blend.Reset (1);
		}

		NextTex = tex;
		NextSub = sub;
		NextOffset = offset;

		SetMaterial ();
	}

	public void SetOpacity(float opacity, float timeToFade = 0)
	{
		Opacity.Start (timeToFade,opacity);
	}

	void Update()
	{
		ParentOpacity = 1;
		if (inheritParentFade)
		{
			ParentOpacity = ParentFade.Opacity.Value;
		}

		// Only exact zero hides the object; a value like 0.001 keeps it active.
		if (Opacity.Value * ParentOpacity == 0 && !AlwaysEnable) {
			gameObject.SetActive (false);
		}

		SetMaterial ();
	}

	void SetMaterial()
	{
		// mat is assigned in Start, so a SetImage call before then only stores the images, and
		// Update applies them later.
		if (mat == null)
			return;

		// A null texture leaves whatever the material already had in that slot.
		if (CurrentTex != null)
			mat.SetTexture ("_MainTex", CurrentTex);

		if (CurrentSub != null)
			mat.SetTexture ("_MainSub", CurrentSub);

		if (NextTex != null)
			mat.SetTexture ("_NextTex", NextTex);

		if (NextSub != null)
			mat.SetTexture ("_NextSub", NextSub);

		mat.SetVector ("_MainOffset", CurrentOffset);
		mat.SetVector ("_NextOffset", NextOffset);
		mat.SetFloat ("_alpha", Blend.Value);
		mat.SetFloat ("_opacity", Opacity.Value * ParentOpacity);
	}

	public void Reset(float opacity)
	{
		Opacity.Reset (1);
		Blend.Reset (0);

		SetMaterial ();
		
		if (!AlwaysEnable) {
			gameObject.SetActive (false);
		}
	}
}
