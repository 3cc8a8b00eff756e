/*
 * Creates and drives StillImage objects by slot name. Every command goes through SearchStill,
 * which finds or makes the object, dropping a trailing "_number" first. New ones come from
 * template, under a parent sized for a background ("BG" in the name) or for other pictures. Reset
 * destroys them all, and Clear and ClearALL fade them out and deactivate them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StillManager : MonoBehaviour
{
	public string AssetPath;
	public List<ResourcePath> pathList;
	public List<StillImage> stillList;
	public StillImage template;
	public float BGScale = 1.2f;

	void Awake()
	{
		CM.stillManager = this;
		stillList = new List<StillImage>();
	}

	public void Reset()
	{
		if (stillList != null)
		{
			for (int i = 0; i < stillList.Count; i++)
			{
				// Destroys the parent created in SearchStill, which removes the still with it.
				Destroy(stillList[i].transform.parent.gameObject);
			}
		}
		stillList = new List<StillImage>();
	}

	public void SetImage(string stillname, string texName, float time)
	{
		// The texture is recorded before it is looked up, so it is added even when SetImage
		// throws.
		CM.systemSave.AddCg(texName);
		SearchStill(stillname).SetImage(this.pathList, texName, time);
	}

	public void Move(string stillName, Vector3 pos, float time)
	{
		SearchStill(stillName).Move(pos, time);
	}

	public void SetSize(string stillName, float size, float time)
	{
		SearchStill(stillName).SetSize(size, time);
	}

	public void SetOpacity(string stillName, float opacity, float time)
	{
		SearchStill(stillName).SetOpacity(opacity, time);
	}

	public void SetPulse(string stillName, Vector3 pulse, float amp, float freq, float count)
	{
		SearchStill(stillName).Pulse(pulse, amp, freq, count);
	}

	public void Clear(string stillName, float time)
	{
		SearchStill(stillName).SetOpacity(0, time);
		// The fade and the deactivation take the same time, so the object is hidden as the fade
		// ends.
		SearchStill(stillName).DeActivate(time);
	}

	public void ClearALL(float time)
	{
		if (stillList != null)
		{
			for (int i = 0; i < stillList.Count; i++)
			{
				if (stillList[i].stillName == "DeActivated") continue;
				// Backgrounds, meaning names containing "BG", stay on screen.
				if (stillList[i].stillName.Contains("BG")) continue;

				stillList[i].SetOpacity(0, time);
				stillList[i].DeActivate(time);
			}
		}
	}

	StillImage SearchStill(string stillname)
	{
		string _stillname = stillname;
		int numStart = stillname.LastIndexOf("_");//拡張子無しだから.じゃない
		int num;
		// "face_2" becomes "face", so face_1 and face_2 share one object. "face_a" and "_2" stay
		// as they are.
		if (numStart > 0 && numStart < stillname.Length && Int32.TryParse(_stillname.Substring(numStart + 1), out num))
		{
			//数字で終わっていたら剥がす
			_stillname = _stillname.Substring(0, numStart);
		}


		//既存の画像はないか検索する
		foreach (StillImage v in stillList)
		{
			if (v.stillName.CompareTo(_stillname) == 0)
			{
				return v;
			}
		}

		//見つからなければ新規作成
		Transform trans = new GameObject(_stillname + "_Parent").transform;
		trans.parent = this.transform;
		if (stillname.Contains("BG"))
		{
			// 35.6×20 is close to 16:9; with BGScale 1.2 it becomes 42.72×24. z 100 places it
			// behind other pictures at 0.11.
			trans.localScale = new Vector3(35.6f, 20f, 1) * BGScale;//BGは9:16でオブジェクトを作成
			trans.localPosition = new Vector3(0, 0, 100);//Evの後ろになる？
		}
		else
		{
			trans.localScale = new Vector3(0.0391f, 0.022f, 1);//立ち絵も9:16でオブジェクトを作成
			trans.localPosition = new Vector3(0, 0, 0.11f);
		}

		StillImage stillObj = GameObject.Instantiate(template);
		stillObj.transform.parent = trans;
		// The child sits at the parent's origin with unit scale, so the parent's transform alone
		// sets position and size.
		stillObj.transform.localPosition = Vector3.zero;
		stillObj.transform.localScale = Vector3.one;
		stillObj.Initialize();
		stillObj.stillName = _stillname;
		stillObj.name = _stillname;

		this.stillList.Add(stillObj);
		return stillObj;
	}
}
