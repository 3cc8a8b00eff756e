/*
 * Keeps a history of shown text lines with their voice names and displays them in a scrolling
 * window. AddText appends entries. Show builds one TemplateItem copy for each of the newest 50
 * entries and sets a screen guard. Hide destroys the copies and lifts the guard one frame later.
 * Releasing the right button closes the window, and a positive wheel delta opens it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BacklogInfo
{
	public string str;
	public string voice;
}

public class Backlog : MonoBehaviour
{
	[SerializeField]
	public GameObject TemplateItem;

	public RectTransform content = null;

	public GameObject BacklogWindow;
	/// <summary>
	/// Null until the first AddText or Clear. In that case Show opens an empty window.
	/// </summary>
	public List<BacklogInfo> infoList;

	void Awake()
	{
		CM.backlog = this;
	}

	void Start()
	{
		CM.inputManager.OnRightButtonUp += OnRightButtonUp;
		CM.inputManager.OnWheelDelta += OnWheelDelta;
	}

	private void OnRightButtonUp()
	{
		if (BacklogWindow.activeSelf == true)
		{
			Hide();
		}
	}

	private void OnWheelDelta(float delta)
	{
		if (delta > 0 && BacklogWindow.activeSelf == false)
		{
			Show();
		}
	}

	IEnumerator EnableScreenButton()
	{
		// Yielding null waits one frame, so the guard stays in place for the rest of the frame in
		// which the window closed.
		yield return null;
		GlobalData.Instance.RemoveScreenGuard(transform);
	}

	public void Show()
	{
		if (BacklogWindow.activeSelf == true)
		{
			return;
		}

		BacklogWindow.SetActive(true);

		if (infoList == null)
		{
			GlobalData.Instance.SetScreenGuard(transform);
			return;
		}

		// Only the newest 50 entries are built. With 120 entries, j runs from 70 to 119.
		for (int j = Mathf.Max(0, infoList.Count - 50); j < infoList.Count; j++)
		{
			GenerateText(infoList[j].str, infoList[j].voice);
		}

		content.anchoredPosition = new Vector2(0.5f, 0);
		content.position = new Vector3(0, 0, 0);

		GlobalData.Instance.SetScreenGuard(transform);
	}


	public void Hide()
	{
		// Destroy takes effect at the end of the frame, so indexing up to childCount still visits
		// every child.
		for (int i = 0; i < content.childCount; i++)
		{
			Destroy(content.GetChild(i).gameObject);
		}

		BacklogWindow.SetActive(false);

		StartCoroutine("EnableScreenButton");
	}

	public void AddText(string text, string voice)
	{
		// Whitespace-only lines are not recorded.
		if (text.Trim().Length == 0)
		{
			return;
		}
		if (infoList == null)
		{
			infoList = new List<BacklogInfo>();
		}

		BacklogInfo info = new BacklogInfo();
		info.str = text;
		info.voice = voice;

		infoList.Add(info);
	}

	public void Clear()
	{
		infoList = new List<BacklogInfo>();
	}

	public void GenerateText(string text, string voice)
	{
		var item = GameObject.Instantiate(TemplateItem);
		item.name = "Log";
		item.transform.SetParent(content.transform, false);
		item.transform.localScale = Vector3.one;

		// TemplateItem needs a TextMeshProUGUI and a BacklogPlayVoice in its hierarchy.
		item.GetComponentInChildren<TextMeshProUGUI>().text = text;

		item.GetComponentInChildren<BacklogPlayVoice>().SetVoice(voice);
	}
}
