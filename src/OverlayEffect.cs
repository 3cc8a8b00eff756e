/*
 * Feeds a screen overlay post-process effect from timed values and a list of named masks. Awake
 * creates an OverlayEffectPPS instance and a quick volume on postProcessGameObject's layer. Update
 * copies the current mask, tiling, belt, color, sepia and fade values into that instance every
 * frame. SetMask picks a mask by name, Capture switches fadeAlpha to 0 and restarts the mask value
 * at 0, and Reset restores the defaults.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Rendering.PostProcessing;

[System.Serializable]
public class FadeEffect
{
	/// <summary>
	/// One selectable mask: SetMask matches EffectName, isFade picks a mask rate of 1 instead of
	/// 10, and any tiling other than 1,1 is stretched by screen aspect.
	/// </summary>
	public string EffectName;
	public Texture2D ShapeMask;
	public Vector2 ShapeTiling;
	public bool isFade;
}

public class OverlayEffect : MonoBehaviour {

	public int CurrentEffect;

	public Color fadeColor;

	public float TransitionSpeed = 1;

	public RenderTexture RT;
	public RenderTexture RT_Back;
	public bool NoUseScreenCapture = true;

	public TimeFloat BlackBelt = new TimeFloat();
	public TimeFloat MaskValue = new TimeFloat();
	public TimeFloat MultiAlpha = new TimeFloat();

	public TimeFloat SepiaAlpha = new TimeFloat();

	public List<FadeEffect> EffectList;

	public GameObject postProcessGameObject;
	OverlayEffectPPS overlayEffectPPS;

	public Color ColorFilter;

	void Awake()
	{
		CM.overlayEffect = this;
		overlayEffectPPS = ScriptableObject.CreateInstance<OverlayEffectPPS>();
		// Update overwrites this color with ColorFilter every frame.
		overlayEffectPPS.multiColor.Override(new Color(255, 255, 255, 255));
		overlayEffectPPS.enabled.Override(true);
		// The volume uses priority 10, and the settings instance stays referenced so Update can
		// keep changing it.
		PostProcessManager.instance.QuickVolume(postProcessGameObject.layer, 10f, new PostProcessEffectSettings[] { overlayEffectPPS });
	}

	void Start () {
		Reset ();
	}
		
	// Update is called once per frame
	void Update ()
	{
		// CurrentEffect must be a valid index into EffectList, or this throws every frame.
		overlayEffectPPS.MaskTex.Override(EffectList[CurrentEffect].ShapeMask) ;
		overlayEffectPPS.maskRate.Override(EffectList[CurrentEffect].isFade?1:10) ;

		if (EffectList [CurrentEffect].ShapeTiling.x == 1 && EffectList [CurrentEffect].ShapeTiling.y == 1) {
			overlayEffectPPS.Tiling.Override (Vector2.one);
		} else {
			// Tiling x is scaled by width over height so the mask keeps its shape: tiling 4,4 at
			// 1920x1080 becomes about 7.11,4.
			float aspect = (float)Screen.width / (float)Screen.height;
			overlayEffectPPS.Tiling.Override (new Vector2(EffectList [CurrentEffect].ShapeTiling.x * aspect, EffectList [CurrentEffect].ShapeTiling.y));
		}

		overlayEffectPPS.OverlayTex.Override(RT_Back) ;

		overlayEffectPPS.MaskValue.Override(MaskValue.Value) ;
		// A BlackBelt value of 0 sends 0.5, and a value of 0.5 sends 0.
		overlayEffectPPS.BlackBelt.Override(0.5f - BlackBelt.Value) ;

		overlayEffectPPS.multiColor.Override(ColorFilter);
		overlayEffectPPS.multiAlpha.Override(MultiAlpha.Value) ;
		overlayEffectPPS.sepiaAlpha.Override(SepiaAlpha.Value) ;

		overlayEffectPPS.fadeColor.Override(fadeColor) ;
		// fadeAlpha is 1 until Capture and 0 from then until Reset.
		overlayEffectPPS.fadeAlpha.Override(NoUseScreenCapture ? 1f : 0f) ;

	}

	public void SetMask(string name)
	{
		for(int i=0;i<EffectList.Count;i++)
		{
			// The match ignores case and the first hit wins; an unknown name leaves CurrentEffect
			// unchanged.
			if (EffectList [i].EffectName.ToLower ().CompareTo (name.ToLower ())==0) {
				CurrentEffect = i;
				return;
			}
		}
	}

	public void Capture()
	{
		MakeRT (Screen.width, Screen.height);

		// RT is copied into RT_Back, which Update hands to the effect as OverlayTex.
		Graphics.Blit (RT, RT_Back);

		MaskValue.Reset (0);
		NoUseScreenCapture = false;
	}

	public void MakeRT(int width,int height)
	{
	}

	public void Reset()
	{
		// Start also calls this, so the mask starts at 1 and belt, tint and sepia start at 0.
		SepiaAlpha.Reset (0);
		MaskValue.Reset (1);
		MultiAlpha.Reset (0);
		BlackBelt.Reset (0);
		NoUseScreenCapture = true;
	}
}

/// <summary>
/// These are the settings the post-process stack reads; OverlayEffect overrides every field except
/// FadeTex each frame.
/// </summary>
[System.Serializable]
[PostProcess(typeof(OverlayRenderer), PostProcessEvent.AfterStack, "VALSATO_ENGINE/Overlay")]
public sealed class OverlayEffectPPS : PostProcessEffectSettings
{
	public FloatParameter multiAlpha = new FloatParameter{value = 0f};
	public FloatParameter sepiaAlpha = new FloatParameter{value = 0f};
	public FloatParameter fadeAlpha = new FloatParameter{value = 0f};

	public FloatParameter maskRate = new FloatParameter{value = 0f};

	public FloatParameter MaskValue = new FloatParameter{value = 0f};
	public FloatParameter BlackBelt = new FloatParameter{value = 0f};

	public Vector2Parameter Tiling = new Vector2Parameter{value = new Vector2(0,0)};

	public ColorParameter multiColor = new ColorParameter{ value = Color.white };

	public ColorParameter fadeColor = new ColorParameter{ value = Color.white };

	public TextureParameter OverlayTex = new TextureParameter{ value = null };
	public TextureParameter MaskTex = new TextureParameter{ value = null };
	public TextureParameter FadeTex = new TextureParameter{ value = null };
}

/// <summary>
/// This renderer type is bound to OverlayEffectPPS by the PostProcess attribute above.
/// </summary>
public sealed class OverlayRenderer : PostProcessEffectRenderer<OverlayEffectPPS>
{

}
