// The game server stand-in as a program of its own: `dotnet run --project stubs/GameServer [-- port]`
// (port 8085 by default) serves on 127.0.0.1 until stopped (Ctrl-C); point the host at it with
// GAME_SERVER=http://127.0.0.1:<port>.
using System;
using System.Threading;

public static class GameServerProgram {
	public static int Main(string[] args) {
		int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
		using (GameServer server = GameServer.Start(port)) {
			Console.WriteLine("Game server on " + server.Url + " (GAME_SERVER=" + server.Url + "); Ctrl-C ends it");
			Thread.Sleep(Timeout.Infinite);
		}
		return 0;
	}
}
