using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game keeps static state, so each test runs in a fresh process of this assembly with a
/// prefs file of its own: the test method starts the child, and the child runs the body.
/// </summary>
public static class Isolated {
	static bool inChild;

	public static void Run(object test, Action body, [CallerMemberName] string method = "") {
		if (inChild) { body(); return; }
		string prefs = Path.Combine(Path.GetTempPath(), "runner-test-" + method + "-" + Guid.NewGuid().ToString("N") + ".json");
		ProcessStartInfo psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		psi.ArgumentList.Add("exec");
		psi.ArgumentList.Add(typeof(Isolated).Assembly.Location);
		psi.ArgumentList.Add(test.GetType().FullName);
		psi.ArgumentList.Add(method);
		psi.Environment["PREFS_FILE"] = prefs;
		using Process p = Process.Start(psi);
		var err = p.StandardError.ReadToEndAsync();
		string output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		File.Delete(prefs);
		Assert.True(p.ExitCode == 0, method + " failed in its own process:\n" + output + err.Result);
	}

	public static int Main(string[] args) {
		inChild = true;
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
