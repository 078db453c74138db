// Stand-in for the game's servers: starts GameServer.Server on 127.0.0.1 and waits.
// Usage: GameServer [port (5080)] [data file (none: kept in memory only)]
// The version check: GAMESERVER_MIN_VERSION=x.y.z is the lowest playable version (1.0.0), GAMESERVER_LATEST_VERSION=x.y.z the
// newest one (1.6.1). It registers no paid receipt, so every receipt check is refused.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
			var server = new Server(args.Length > 1 ? args[1] : null);
			server.MinVersion = Environment.GetEnvironmentVariable("GAMESERVER_MIN_VERSION") ?? server.MinVersion;
			server.LatestVersion = Environment.GetEnvironmentVariable("GAMESERVER_LATEST_VERSION") ?? server.LatestVersion;
			server.Start(port);
			Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/ (Ctrl+C stops it)");
			var stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
			stop.Wait();
			server.Stop();
		}
	}
}
