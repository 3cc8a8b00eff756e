/*
 * Builds ScriptData from a UTF-8 script and a code page 932 macro file with CRLF lines, checking
 * that the $greet line becomes the macro body without its header, with NAME and WORD filled in.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

public class MacroTests
{
	[Fact]
	public void MacroLineBecomesItsBodyWithThePlaceholdersReplaced()
	{
		var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
		var macro = Path.Combine(dir, "greet.txt");
		File.WriteAllText(macro, "$greet=NAME,WORD\r\nNAME:WORDです\r\n#WAIT=1\r\n", Encoding.GetEncoding(932));
		var script = Path.Combine(dir, "00000.txt");
		File.WriteAllText(script, "はじめ\n$greet=花子,こんにちは\nおわり\n", Encoding.UTF8);

		var data = new ScriptData(script, new List<MacroData> { new MacroData(macro) });

		Assert.Equal(new[] { "はじめ", "花子:こんにちはです", "#WAIT=1", "おわり" }, data.lines);
	}
}
