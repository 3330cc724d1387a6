/*
 * Runs host.dll with dotnet in its own process, given a data folder and a LANG value. Writes the
 * command script to its standard input and returns everything it printed.
 */
using System;
using System.Diagnostics;
using System.IO;

// Runs the host (the game's start) as its own process with typed commands, as a person would.
public static class HostRun
{
	public static string NewDataDir()
	{
		// A fresh, uniquely named temp folder, so runs share saves only when a test passes the
		// same folder.
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static string Run(string commands, string dataDir = null, string lang = "en_US.UTF-8")
	{
		var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "host.dll") + "\" --data \"" + (dataDir ?? NewDataDir()) + "\"") {
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
			StandardOutputEncoding = System.Text.Encoding.UTF8,
		};
		info.Environment["LANG"] = lang;
		using (Process p = Process.Start(info)) {
			p.StandardInput.Write(commands);
			// Input is closed so that the host reaches the end of the script. Output is read to
			// its end before WaitForExit, since waiting first could stall once the output pipe
			// fills.
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}
}
