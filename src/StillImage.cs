/*
 * Shows one picture, with fading and movement handed to its required ImageFade and ImageMove.
 * Initialize must run before any other method, because it fetches those components. SetImage finds
 * a texture by name and pairs an isSabun part with its base. SetOpacity tracks visibility and the
 * line it began at, and DeActivate hides the object now or after a delay.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ImageFade))]
[RequireComponent(typeof(ImageMove))]
public class StillImage : MonoBehaviour
{
	public string stillName;
	public bool visible;
	public int visibleTime;

	protected ImageFade m_ImageFade;
	protected ImageMove m_ImageMove;
	private Material m_Material;

	public void Initialize(bool ClearTexture = true)
	{
		// Renderer.material returns this renderer's own instance, so clearing the textures does
		// not touch other objects.
		m_Material = this.GetComponent<Renderer>().material;
		if (ClearTexture)
		{
			m_Material.SetTexture("_MainTex", null);
			m_Material.SetTexture("_NextTex", null);
		}
		m_ImageFade = GetComponent<ImageFade>();
		m_ImageMove = GetComponent<ImageMove>();
		m_ImageMove.Initialize();
	}

	public void Reset(float opacity = 1.0f)
	{
		m_ImageFade.Reset(opacity);
		m_ImageMove.Reset();
	}

	public void Move(Vector3 pos, float time)
	{
		m_ImageMove.Move(pos, time);
	}

	public void SetSize(float size, float time)
	{
		m_ImageMove.SetSize(size, time);
	}

	public Vector3 GetPos()
	{
		return m_ImageMove.Offset.Value;
	}

	public float GetOpacity()
	{
		return m_ImageFade.Opacity.Value;
	}



	public void Pulse(Vector3 pulse, float amp, float freq, float count)
	{
		m_ImageMove.Pulse(pulse, amp, freq, count);
	}

	public void SetOpacity(float v, float time)
	{
		if (v > 0)
		{
			gameObject.SetActive(true);
			visible = true;
			// Records the interpreter's current line, which already points past the text line
			// being shown.
			visibleTime = CM.interpreter.GetCurrentLine();
		}
		if (v == 0) { visible = false; }
		m_ImageFade.SetOpacity(v, time);
	}

	public void SetImage(List<ResourcePath> pathList, string texName, float time)
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

		for (int i = 0; i < pathList.Count; i++)
		{
			// Names are matched ignoring case, and the first match wins.
			if (pathList[i].Name.ToLower().CompareTo(texName.ToLower()) == 0)
			{
				Texture2D tex = Resources.Load(pathList[i].Path) as Texture2D;

				if (pathList[i].isSabun)
				{
					// The base image is passed first and the part with its offset second.
					Texture2D tex2 = Resources.Load(pathList[i].SearchOriginal(pathList).Path) as Texture2D;

					m_ImageFade.SetImage(tex2, tex, pathList[i].SabunOffset, time);
				}
				else
				{
					m_ImageFade.SetImage(tex, null, Vector4.zero, time);
				}
				return;
			}
		}
		throw new System.Exception(stillName + " の指定されたテクスチャ番号" + this.name + "は存在しません");
	}

	public void DeActivate(float time)
	{
		// Renaming means StillManager lookups and ClearALL no longer match it, so a later request
		// with the old name creates a new object.
		stillName = "DeActivated";
		if (time == 0)
		{
			gameObject.SetActive(false);
		}
		else
		{
			StartCoroutine("DeActivateAfter", time);
		}
	}

	System.Collections.IEnumerator DeActivateAfter(float time)
	{
		yield return new WaitForSeconds(time);
		gameObject.SetActive(false);
	}
}
