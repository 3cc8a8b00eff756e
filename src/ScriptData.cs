/*
 * Loads a script file as UTF-8 into lines, named by its file name without extension. Each line
 * beginning with '$' is replaced by the expanded body of the macro of the same lowercased name.
 * checkReload rereads the file when forced or when its write time is newer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;


/// <summary>
/// 
/// 【スクリプト用マクロ一覧】
/// マクロ(引数が3つ)	$mac0=hoge1,hoge2,hoge3
/// マクロ(引数なし)	$mac1
/// 
/// マクロファイルの場所はInterpreter.MacroPathで指定。
/// 
/// 
/// </summary>


[System.Serializable]
public class ScriptData
{
	public string name;
	public string fullPath;
	public DateTime LastWriteTime;
	public List<string> lines;

	public ScriptData(string filename, List<MacroData> macros)
	{
		Load(filename, macros);
	}

	void Load(string filename, List<MacroData> macros)
	{
		this.name = "";

		var info = new System.IO.FileInfo(filename);
		this.name = info.Name.Replace(info.Extension, "");
		this.LastWriteTime = info.LastWriteTime;
		this.fullPath = filename;

		int lineNum = 0;
		this.lines = new List<string>();
		using (StreamReader sr = new StreamReader(filename, Encoding.UTF8))
		{
			while (sr.Peek() != -1)
			{
				lineNum++;
				string tmp = sr.ReadLine();
				// "$mac0=a,b" compares "$mac0", '$' included, with each macro's name.
				if (tmp.Length > 0 && tmp[0] == '$')
				{
					bool foundMacro = false;
					string[] macroNameAndArgs = tmp.Split("=".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);

					macroNameAndArgs[0] = macroNameAndArgs[0].ToLower();

					// There is no break, so every macro with that name is expanded, in list order.
					for (int i = 0; i < macros.Count; i++)
					{
						if (macros[i].name.CompareTo(macroNameAndArgs[0]) == 0)
						{
							string[] args = new string[0];
							if (macroNameAndArgs.Length == 2)
							{
								args = macroNameAndArgs[1].Split(",".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
							}
							try
							{
								// The expanded lines are added as they are, so a '$' line inside a
								// macro body is not expanded again.
								this.lines.AddRange(macros[i].TranslateMacro(args));
							}
							catch (Exception e)
							{
								// On an argument mismatch the line adds nothing; the log gives the
								// file and the 1-based line number.
								Debug.LogError(e.Message + ":" + info.Name + "," + lineNum + "行目:" + tmp);
							}
							foundMacro = true;
						}
					}
					if (!foundMacro)
					{
						Debug.LogError("次のマクロが見つかりませんでした:" + info.Name + "," + lineNum + "行目:" + tmp);
					}

				}
				else
				{
					this.lines.Add(tmp);
				}
			}
		}
	}

	public bool checkReload(bool forceReload, List<MacroData> macros)
	{
		if (forceReload)
		{
			this.Load(this.fullPath, macros);
			return true;
		}
		else if ((new System.IO.FileInfo(this.fullPath).LastWriteTime - this.LastWriteTime).Ticks > 0)
		{
			this.Load(this.fullPath, macros);
			return true;
		}
		return false;
	}
}
