using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game keeps static state, so each part of a test runs in a fresh process of this assembly
/// (a fresh launch), with a prefs file of its own unless the test hands one on to a relaunch, and
/// no game server (a closed port) unless the test names one.
/// </summary>
public static class Isolated {
	static int childLine = -1;

	public static string NewPrefs() { return Path.Combine(Path.GetTempPath(), "runner-test-" + Guid.NewGuid().ToString("N") + ".json"); }

	public static void Run(object test, Action body, string prefs = null, [CallerMemberName] string method = "", [CallerLineNumber] int line = 0) {
		if (childLine >= 0) { if (childLine == line) body(); return; }
		bool own = prefs == null;
		prefs = prefs ?? NewPrefs();
		ProcessStartInfo psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		foreach (string a in new[] { "exec", typeof(Isolated).Assembly.Location, test.GetType().FullName, method, line.ToString() }) psi.ArgumentList.Add(a);
		psi.Environment["PREFS_FILE"] = prefs;
		psi.Environment["RANDOM_SEED"] = "1";
		psi.Environment["GAME_SERVER"] = Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:1";
		using Process p = Process.Start(psi);
		var err = p.StandardError.ReadToEndAsync();
		string output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		if (own) { File.Delete(prefs); File.Delete(prefs + ".fb"); }
		Assert.True(p.ExitCode == 0, method + " failed in its own process:\n" + output + err.Result);
	}

	public static int Main(string[] args) {
		childLine = int.Parse(args[2]);
		object test = Activator.CreateInstance(Type.GetType(args[0]));
		try {
			test.GetType().GetMethod(args[1]).Invoke(test, null);
			return 0;
		} catch (System.Reflection.TargetInvocationException e) {
			Console.WriteLine(e.InnerException);
			return 1;
		}
	}
}
