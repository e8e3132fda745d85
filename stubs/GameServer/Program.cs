// Runs the game's server stand-in (see GameServer.cs) until the process is stopped.
// Settings: GAME_SERVER_URL (default http://127.0.0.1:8765/), GAME_SERVER_DATA (default ./serverdata).
using System;
using System.Threading;

public static class Program
{
	public static void Main()
	{
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		if (string.IsNullOrEmpty(url))
		{
			url = "http://127.0.0.1:8765/";
		}
		string dataDir = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
		if (string.IsNullOrEmpty(dataDir))
		{
			dataDir = "./serverdata";
		}
		var server = new GameServer();
		server.Log = line => Console.WriteLine(line);
		server.Start(url, dataDir);
		Console.WriteLine("game server stand-in on " + url + ", data in " + dataDir);
		Thread.Sleep(Timeout.Infinite);
	}
}
