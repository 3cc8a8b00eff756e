/*
 * Holds one macro file. The first line "name=arg1,arg2" gives its lowercased name and its
 * placeholder list, and the rest is its body. TranslateMacro returns the body with each
 * placeholder replaced by the call's argument at the same index. checkReload rereads the file when
 * its write time is newer than the stored one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

[System.Serializable]
public class MacroData
{
	public string name;
	public string fullPath;
	public DateTime LastWriteTime;
	public List<string> lines;

	public List<string> m_args;

	public MacroData(string filename)
	{
		Load(filename);
	}

	void Load(string filename)
	{
		this.name = "";

		var info = new System.IO.FileInfo(filename);
		// Replaced below by the name from the file's first line.
		this.name = info.Name.Replace(info.Extension, "");
		this.LastWriteTime = info.LastWriteTime;
		this.fullPath = filename;
		
		this.lines = new List<string>();
		// Read with code page 932, while ScriptData reads scripts as UTF-8.
		using (StreamReader sr = new StreamReader(filename, Encoding.GetEncoding(932)))
		{
			string firstLine = sr.ReadLine();
			string[] macroNameAndArgs = firstLine.Split("=".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
			this.name = macroNameAndArgs[0].ToLower();

			this.m_args = new List<string>();
			// "name=" alone splits into one part because empty entries are removed, so the macro
			// takes no arguments.
			if (macroNameAndArgs.Length == 2)
			{
				string[] args = macroNameAndArgs[1].Split(",".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < args.Length; i++)
				{
					this.m_args.Add(args[i]);
				}
			}


			while (sr.Peek() != -1)
			{
				string tmp = sr.ReadLine();
				this.lines.Add(tmp);
			}
		}
	}

	public bool checkReload()
	{
		if ((new System.IO.FileInfo(this.fullPath).LastWriteTime - this.LastWriteTime).Ticks > 0)
		{
			this.Load(this.fullPath);
			return true;
		}
		return false;
	}

	public List<string> TranslateMacro(string[] args)
	{
		// The argument count must equal the placeholder count. ScriptData catches the exception
		// and logs it with the calling line.
		if (args.Length != this.m_args.Count)
		{
			throw new System.Exception("マクロ引数エラー");
		}
		List<string> r = new List<string>();
		for (int i = 0; i < this.lines.Count; i++)
		{
			string Line = this.lines[i];
			// With placeholders "hoge1,hoge2" and arguments "A,B", "show hoge1 at hoge2" becomes
			// "show A at B". The replacements run in placeholder order.
			for (int j = 0; j < this.m_args.Count; j++)
			{
				Line = Line.Replace(m_args[j], args[j]);
			}

			r.Add(Line);
		}

		return r;
	}
}
