// Stand-in for the game's web server: runs it until the process is stopped (Ctrl+C or a signal).
using System;
using System.IO;
using System.Threading;

namespace Server {
	public static class Program {
		/// <summary>
		/// Usage: Server [settings.json]. Without an argument, settings.json next to the program is read.
		/// </summary>
		public static int Main(string[] args) {
			string path = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "settings.json");
			ServerSettings settings;
			try {
				settings = ServerSettings.Load(path);
			} catch (Exception e) {
				Console.Error.WriteLine("Cannot read settings " + path + ": " + e.Message);
				return 1;
			}

			GameServer server = new GameServer(settings);
			server.Start();
			Console.WriteLine("Game server listening on " + server.address + " (shows " + settings.showSeconds + " s, breaks " + settings.breakSeconds + " s)");

			ManualResetEventSlim stopped = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => {
				e.Cancel = true;
				stopped.Set();
			};
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => stopped.Set();
			stopped.Wait();
			server.Stop();
			return 0;
		}
	}
}
