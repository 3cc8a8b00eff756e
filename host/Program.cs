using System;
using System.IO;
using System.Text;

/// <summary>
/// The start: builds the scene on the data folder (the one beside the project, or the one the
/// argument names) and plays it from commands read on standard input.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		var data = args.Length > 0 ? Path.GetFullPath(args[0]) : FindData();
		if (data == null || !Directory.Exists(data + Scene.ScriptPath))
		{
			Console.Error.WriteLine("usage: Host.exe [data folder holding 000_Data/Script]");
			return 2;
		}
		// Commands and output are UTF-8, whatever the locale.
		Console.OutputEncoding = new UTF8Encoding(false);
		var input = new StreamReader(Console.OpenStandardInput(), new UTF8Encoding(false));
		var host = new ConsoleHost(Console.Out);
		host.Start(new Scene(data));
		string line;
		while ((line = input.ReadLine()) != null)
		{
			if (!host.Execute(line)) break;
		}
		return 0;
	}

	static string FindData()
	{
		for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
		{
			var data = Path.Combine(dir.FullName, "data");
			if (Directory.Exists(data + Scene.ScriptPath)) return data;
		}
		return null;
	}
}
