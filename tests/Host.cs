using System.Diagnostics;
using Xunit;

// Starts the built host as a player would, with its own data folder and typed lines, and returns what it printed.
static class Host
{
	public static string Folder() { return Directory.CreateTempSubdirectory("game").FullName; }

	public static string Play(params string[] lines) { return Play(Folder(), lines); }

	public static string Play(string folder, params string[] lines) { return PlayIn("en_US.UTF-8", folder, lines); }

	public static string PlayIn(string lang, string folder, params string[] lines)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		info.Environment["UNITY_DATA_PATH"] = folder;
		info.Environment["LANG"] = lang;
		info.Environment["LC_ALL"] = "";
		info.Environment["TZ"] = "UTC";
		using Process p = Process.Start(info);
		Task<string> output = p.StandardOutput.ReadToEndAsync(), errors = p.StandardError.ReadToEndAsync();
		foreach (string line in lines) p.StandardInput.WriteLine(line);
		p.StandardInput.Close();
		p.WaitForExit();
		return output.Result + errors.Result;
	}

	// Each expected line stands whole in the output, in this order.
	public static void InOrder(string output, params string[] expected)
	{
		string[] lines = output.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
		int at = -1;
		foreach (string e in expected)
		{
			int found = Array.IndexOf(lines, e, at + 1);
			Assert.True(found > at, "missing in order: " + e + "\n" + output);
			at = found;
		}
	}
}
