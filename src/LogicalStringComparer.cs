/*
 * Orders strings with StrCmpLogicalW from shlwapi.dll, which compares digit runs by value, so "s2"
 * sorts before "s10".
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class LogicalStringComparer : IComparer, IComparer<string>
{
	[DllImport("shlwapi.dll", EntryPoint = "StrCmpLogicalW", ExactSpelling = true, CharSet = CharSet.Unicode)]
	private static extern int StrCmpLogicalW(string x, string y);

	public int Compare(string x, string y)
	{
		return StrCmpLogicalW(x, y);
	}

	public int Compare(object x, object y)
	{
		return Compare(x.ToString(), y.ToString());
	}
}
