/*
 * Finds every Character under this object at start and routes name-based commands to them. Start
 * activates the children so that GetComponentsInChildren, which skips inactive objects, finds
 * them. It then initializes each Character and deactivates it until SetImage shows it. The other
 * methods look a character up by stillName through SearchChara and forward the call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterManager : MonoBehaviour
{
	public List<Character> charaDataList;

	void Awake()
	{
		CM.charaManager = this;
	}

	void Start()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(true);
		}

		Character[] charaList = GetComponentsInChildren<Character>();
		charaDataList = new List<Character>();

		foreach (Character chara in charaList)
		{
			chara.Initialize(true);
			chara.InitManpu();

			charaDataList.Add(chara);
			chara.gameObject.SetActive(false);
		}
	}

	public void Sort(float width, float y, float z, float time)
	{
		List<Character> datalist = new List<Character>();
		for (int i = 0; i < charaDataList.Count; i++)
		{
			if (charaDataList[i].visible)
			{
				datalist.Add(charaDataList[i]);
			}
		}

		// Orders the characters by visibleTime ascending, so x positions follow that order from
		// lowest x upward.
		datalist.Sort((a, b) => a.visibleTime - b.visibleTime);

		// Centres the row on x = 0. For example, 3 visible characters with width 200 get x = -200,
		// 0 and 200.
		float x = -(width * 0.5f * (datalist.Count - 1));
		for (int i = 0; i < datalist.Count; i++)
		{
			datalist[i].Move(new Vector3(x, y, z), time);
			x += width;
		}
	}

	Character SearchChara(string name)
	{
		// Uses an exact match on stillName. With no match, FindIndex returns -1 and the list
		// indexer throws ArgumentOutOfRangeException.
		int num = charaDataList.FindIndex(x => name == x.stillName);
		return charaDataList[num];
	}

	public void SetManpuOpacity(string name, string manpu, float opacity, float time)
	{
		SearchChara(name).SetManpuOpacity(manpu, opacity, time);
	}

	public void MoveManpu(string name, string manpu, Vector3 pos, float time)
	{
		SearchChara(name).MoveManpu(manpu, pos, time);
	}

	public void SetOpacity(string name, float opacity, float time)
	{
		SearchChara(name).SetOpacity(opacity, time);
	}

	public void ClearManpu(string name, float time)
	{
		SearchChara(name).ClearManpu(time);
	}

	public void SetPulse(string name, Vector3 pulse, float amp, float freq, float count)
	{
		SearchChara(name).Pulse(pulse, amp, freq, count);
	}

	public void SetImage(string name, string texName, float time)
	{
		Character chara = SearchChara(name);
		// Activates the character before setting the image, because Start leaves every Character
		// inactive.
		chara.gameObject.SetActive(true);
		chara.SetCharaImage(texName, time);
	}

	public void Move(string name, Vector3 pos, float time)
	{
		SearchChara(name).Move(pos, time);
	}

	public Vector3 GetCharaPos(string name)
	{
		// Returns the world position of the face anchor for the character's current manpu group.
		return SearchChara(name).GetFacePos().position;
	}

	public void Reset()
	{
		for (int i = 0; i < charaDataList.Count; i++)
		{
			charaDataList[i].Reset();
		}
	}
}
