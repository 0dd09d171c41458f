using System.Diagnostics;
using Xunit;

// Starts the built host as a player would, with its own data folder, and reads what it printed.
// A script line "path = value" is sent as "path" and expected back whole; "! text" is only expected; any other line is only sent.
static class Host
{
	public static string Folder() { return Directory.CreateTempSubdirectory("game").FullName; }

	public static string Check(params string[] script) { return CheckIn(Folder(), script); }

	public static string CheckIn(string folder, params string[] script) { return CheckWith("en_US.UTF-8", "UTC", folder, script); }

	public static string CheckWith(string lang, string timeZone, string folder, params string[] script)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		info.Environment["UNITY_DATA_PATH"] = folder;
		info.Environment["LANG"] = lang;
		info.Environment["LC_ALL"] = "";
		info.Environment["TZ"] = timeZone;
		using Process p = Process.Start(info);
		Task<string> output = p.StandardOutput.ReadToEndAsync(), errors = p.StandardError.ReadToEndAsync();
		foreach (string line in script.Where(s => !s.StartsWith("! "))) p.StandardInput.WriteLine(line.Split(" = ")[0]);
		p.StandardInput.Close();
		p.WaitForExit();
		string[] lines = (output.Result + errors.Result).Split('\n');
		int at = -1;
		foreach (string e in script.Where(s => s.Contains(" = ") || s.StartsWith("! ")).Select(s => s.StartsWith("! ") ? s.Substring(2) : s))
		{
			int found = Array.IndexOf(lines, e, at + 1);
			Assert.True(found > at, "missing in order: " + e + "\n" + string.Join("\n", lines));
			at = found;
		}
		return string.Join("\n", lines);
	}

	public static string Value(string output, string path) { return output.Split('\n').Last(l => l.StartsWith(path + " = ")).Substring(path.Length + 3); }

	public static string[] Repeat(int times, params string[] lines) { return Enumerable.Repeat(lines, times).SelectMany(l => l).ToArray(); }
}
