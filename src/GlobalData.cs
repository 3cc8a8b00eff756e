/*
 * Holds game state that lasts across scenes in a lazily created singleton. This state is a float
 * parameter table keyed by name, a list of region strings and a list of transforms that block
 * screen taps. Parameters accumulate through SetParam, read back through GetParam with 0 for
 * unknown keys, and round-trip as "key:value" lines through GetAllParams and ReadAllParams.
 * GetEnableScreenButton allows taps only when no guard remains and no guard was removed in the
 * current frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// すべてのシーンで持続されるグローバル変数を保持したデータクラス
/// </summary>
public class GlobalData
{
	private Dictionary<string, float> m_parameter;

	public List<string> RegionString;

	/// <summary>
	/// 外部からのインスタンス作成はできないようにする
	/// </summary>
	private GlobalData()
	{
		m_parameter = new Dictionary<string, float>();
		screenGuard = new List<Transform> ();
	}

	protected static GlobalData instance;

	/// <summary>
	///  シングルトン実装用プロパティ
	/// </summary>
	public static GlobalData Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GlobalData();
			}
			return instance;
		}
	}

	public string GetAllParams()
	{
		string str = "";
		foreach (KeyValuePair<string, float> entry in m_parameter) {
			// Each pair becomes key, colon, value and CRLF, the format ReadAllParams parses back.
			str += entry.Key + ":"+entry.Value +"\r\n";
		}
		return str;
	}

	public void ResetAllParams()
	{
		m_parameter = new Dictionary<string, float>();
	}

	public void ReadAllParams(string str)
	{
		string[] split = { "\r\n" };
		string[] s = str.Split (split, StringSplitOptions.RemoveEmptyEntries);
		// The table is replaced rather than merged, so keys missing from str are dropped; empty
		// lines were removed by the split.
		m_parameter = new Dictionary<string, float>();

		for (int n = 0; n < s.Length; n++) {
			// Each line splits on every colon, so "a:2" gives key a and value 2; a line without a
			// colon throws on x[1], and a non-numeric value throws in float.Parse.
			string[] x = s [n].Split (":".ToCharArray ());
			m_parameter [x [0]] = float.Parse( x [1]);
		}
	}

	/// <summary>
	/// パラメータのセット
	/// </summary>
	/// <param name="key">キー</param>
	/// <param name="param">値</param>
	public void SetParam(string key, float param)
	{
		if(m_parameter.ContainsKey(key))
		{
			// Existing keys accumulate: setting 3 then 2 leaves 5, and a negative value subtracts.
			m_parameter[key] += param;
		}
		else
		{
			m_parameter[key] = param;
		}
	}

	/// <summary>
	/// パラメータの取得
	/// </summary>
	/// <param name="key">キー</param>
	/// <returns>値</returns>
	public float GetParam(string key)
	{
		if (m_parameter.ContainsKey(key))
		{
			return m_parameter[key];
		}
		return 0;
	}

	public int GetMinParam(List<string> keyList)
	{
		int min = 0;
		float minparam = float.MaxValue;

		List<float> tgtlist = new List<float>();
		for (int n = 0; n < keyList.Count; n++) {
			string key = keyList [n];
			tgtlist.Add (GetParam (key));

			// The strict comparison keeps the first of equal values, so values 4, 1, 1 give index
			// 1; missing keys count as 0 and an empty list returns 0.
			if (minparam > tgtlist [n]) {
				min = n;
				minparam = tgtlist [n];
			}
		}

		//曖昧な時の処理は省略
		return min;
	}
	public int GetMaxParam(List<string> keyList)
	{
		int max = 0;
		float maxparam = float.MinValue;

		List<float> tgtlist = new List<float>();
		for (int n = 0; n < keyList.Count; n++) {
			string key = keyList [n];
			tgtlist.Add (GetParam (key));

			// As in GetMinParam, ties keep the first index, so values 2, 5, 5 give 1; an empty
			// list returns 0.
			if (maxparam < tgtlist [n]) {
				max = n;
				maxparam = tgtlist [n];
			}
		}

		//曖昧な時の処理は省略
		return max;
	}

	//スクリーンガードを解除した次のフレームだけはタップ受け続ける
	int LastScreenGuardRemovedFrame = 0;

	public bool GetEnableScreenButton()
	{
		//解除した次のフレームはfalse
		if (Time.frameCount == LastScreenGuardRemovedFrame)
		{
			return false;
		}
		else
		{
			return screenGuard.Count == 0;
		}
	}

	public string GetScreenLocker()
	{
		string str = "";

		foreach (var t in screenGuard) {
			// Each line names the guard's parent and then the guard itself.
			str += t.parent.name + "," + t.name +"\r\n";
		}
		return str;
	}

	List<Transform> screenGuard;

	public void SetScreenGuard(Transform t)
	{
		// A transform is held at most once, so a repeated SetScreenGuard does nothing.
		if (screenGuard.Contains (t))
			return;
		
		screenGuard.Add (t);
	}

	public void RemoveScreenGuard(Transform t)
	{
		if (screenGuard.Contains (t))
		{
			screenGuard.Remove (t);
			// The frame is recorded only on an actual removal, so removing a transform that is not
			// held leaves taps unaffected.
			LastScreenGuardRemovedFrame = Time.frameCount;
		}
	}

	public bool isTopMostScreenGuard(Transform t)
	{
		// The last added guard counts as topmost; with no guards the index is -1 and this throws.
		return screenGuard [screenGuard.Count - 1] == t;
	}

	/// <summary>
	/// This flag is stored separately from the guard list, and GetEnableScreenButton does not read
	/// it.
	/// </summary>
	bool enableScreenButtonByChoice = true;

	public bool GetEnableScreenButtonByChoice()
	{
		return enableScreenButtonByChoice;
	}

	public void SetEnableScreenButtonByChoice(bool b)
	{
		enableScreenButtonByChoice = b;
	}
}
