/*
 * Shows the character name panel with a per-name text color: SetName shows or hides the panel by
 * whether the name is empty, writes the text, and tints the font material from colorList, falling
 * back to white.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

[System.Serializable]
public class NameAndColor
{
	public string Name;
	public UnityEngine.Color col;
}

/// <summary>
/// キャラ名用ウィンドウを管理するクラス
/// 初期状態では非表示のため、FadeinPanelの設定はshowWhenDoneをfalseに
/// </summary>
public class CharaNameWindow : FadeinPanel
{
	public Material fontMaterial;

	TextMeshProUGUI textWindow;

	public List<NameAndColor> colorList;
	
	void Awake()
	{
		CM.nameWindow = this;
	}
	
	/// <summary>
	/// テキスト管理クラスの初期化
	/// </summary>
	void Start()
	{
		// The FadeinPanel setup runs before the child text lookup that SetName relies on.
		base.Start ();
		textWindow = GetComponentInChildren<TextMeshProUGUI>();
	}
	
	/// <summary>
	/// 引数のキャラ名で名前ウィンドウを表示/非表示する
	/// </summary>
	/// <param name="name1">キャラ名。空文字で非表示</param>
	public void SetName(string name1)
	{
		if (name1.Length > 0) Show();
		else Hide ();

		textWindow.text = name1;

		// Exact, case-sensitive match; with duplicate names the first entry in colorList wins.
		NameAndColor c = colorList.Find(x => x.Name == name1);
		if (c != null)
		{
			// The color is set on the assigned material itself, so every text using that material
			// changes too.
			fontMaterial.SetColor("_Color", c.col);
		}
		else
		{
			fontMaterial.SetColor("_Color", Color.white);
		}
	}
}
