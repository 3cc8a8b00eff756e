/*
 * A StillImage-based character with groups of manpu objects kept as Transforms in Manpu, and one
 * face anchor per group in FacePos. SetCharaImage picks the group from the first digit of the
 * texture name and hands the visible manpu over from the old group. It then sets the image from
 * pathList. The manpu calls and GetFacePos act on the current group, so SetCharaImage has to run
 * first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Character : StillImage
{
	[SerializeField]
	public string AssetPath;

	public List<ResourcePath> pathList;
	/// <summary>
	/// Stays -1 until SetCharaImage first runs, and SetManpuIndex skips the hand-over while it is
	/// -1.
	/// </summary>
	private int currentManpu = -1;

	public List<Transform> Manpu;

	public List<Transform> FacePos;

	public void Reset()
	{
		Reset(0);

		for (int i = 0; i < Manpu.Count; i++)
		{
			StillImage[] si = Manpu[i].GetComponentsInChildren<StillImage>();
			foreach (StillImage s in si)
			{
				s.Reset(1);
			}
		}
		// Setting visible to false drops the character from CharacterManager.Sort.
		visible = false;
	}

	private void CopyManpuInfo(int current, int next, float time)
	{
		Transform from = Manpu[currentManpu];
		Transform to = Manpu[next];

		// Children are paired by position, so every Manpu group needs the same child order and
		// count. Active manpu jump to the old one's position at once, fade in to its opacity over
		// time, and the old ones fade to 0.
		for (int b = 0; b < from.childCount; b++)
		{
			StillImage fromManpu = from.GetChild(b).GetComponentInChildren<StillImage>(true);
			StillImage toManpu = to.GetChild(b).GetComponentInChildren<StillImage>(true);

			if (fromManpu.gameObject.activeSelf == true)
			{
				toManpu.gameObject.SetActive(true);
				toManpu.Move(fromManpu.GetPos(), 0);
				toManpu.SetOpacity(fromManpu.GetOpacity(), time);

				fromManpu.SetOpacity(0, time);
			}
		}
	}


	private void SetManpuIndex(int num, float time)
	{
		if (currentManpu >= 0 && currentManpu != num)
		{
			CopyManpuInfo(currentManpu, num, time);
		}
		currentManpu = num;
	}

	public void InitManpu()
	{
		for (int i = 0; i < Manpu.Count; i++)
		{
			StillImage[] si = Manpu[i].GetComponentsInChildren<StillImage>();
			foreach (StillImage s in si)
			{
				s.Initialize(false);
				s.SetOpacity(0, 0);
				s.gameObject.SetActive(false);
			}
		}
	}

	private StillImage GetManpu(string name)
	{
		Transform t = Manpu[currentManpu];
		for (int i = 0; i < t.childCount; i++)
		{
			// Uses an exact, case-sensitive name match. An unknown name returns null.
			if (t.GetChild(i).name.CompareTo(name) == 0)
			{
				return t.GetChild(i).GetComponentInChildren<StillImage>(true);
			}
		}
		return null;
	}

	public void SetManpuOpacity(string manpu, float opacity, float time)
	{
		// First fades every active manpu in the group out instantly, so only the named one is left
		// showing.
		ClearManpu(0);
		GetManpu(manpu).SetOpacity(opacity, time);
	}

	public void MoveManpu(string manpu, Vector3 pos, float time)
	{
		GetManpu(manpu).Move(pos, time);
	}

	public void ClearManpu(float time)
	{
		Transform t = Manpu[currentManpu];
		for (int i = 0; i < t.childCount; i++)
		{
			StillImage si = t.GetChild(i).GetComponentInChildren<StillImage>(true);
			if (si.gameObject.activeSelf == true)
			{
				si.SetOpacity(0, time);
			}
		}
	}

	public void SetCharaImage(string texName, float time)
	{
		// The group index is the first character of texName as a digit minus one; for example,
		// "2a" selects Manpu[1]. The first character must be a digit or int.Parse throws.
		SetManpuIndex((int.Parse(texName.Substring(0, 1)) - 1), time);
		SetImage(pathList, texName, time);
	}

	public Transform GetFacePos()
	{
		return FacePos[currentManpu];
	}
}
