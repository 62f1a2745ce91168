// Test helper: a second player process (the built player), in folders under the test's, sharing the test's folder
// for the master list and the tournament queue; it is ended when disposed, whatever happened.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using NUnit.Framework;
using UnityEngine;

public sealed class OtherPlayer : IDisposable
{
	readonly Process process = new Process();
	readonly List<string> output = new List<string>();

	public OtherPlayer(string shared, params string[] commands)
	{
		process.StartInfo = new ProcessStartInfo("dotnet", "\"" + typeof(Player).Assembly.Location + "\"")
		{
			UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
		};
		process.StartInfo.Environment["TMPDIR"] = Directory.CreateDirectory(Path.Combine(shared, "other")).FullName;
		process.StartInfo.Environment["DRONE_ARENA_SHARED"] = shared;
		process.OutputDataReceived += (sender, line) => { lock (output) output.Add(line.Data); };
		process.ErrorDataReceived += (sender, line) => { lock (output) output.Add(line.Data); };
		process.Start();
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
		foreach (string command in commands) process.StandardInput.WriteLine(command);
	}

	public void Type(string command) { process.StandardInput.WriteLine(command); }

	public bool Printed(string line) { lock (output) return output.Contains(line); }

	public string Output { get { lock (output) return string.Join("\n", output); } }

	// Runs the test's game in real time, as the other player runs, until the condition holds; fails after a minute.
	public void Until(Func<bool> condition, string what)
	{
		Host.realTime = true;
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition())
		{
			if (clock.Elapsed > TimeSpan.FromMinutes(1)) Assert.Fail("never " + what + "; the other player printed:\n" + Output);
			Host.Frame();
		}
	}

	public void Dispose()
	{
		if (!process.HasExited) process.Kill();
		process.WaitForExit();
		process.Dispose();
	}
}
