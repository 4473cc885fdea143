/*
 * Feeds standard input to Player one line at a time until input ends or quit.
 */
using System;

namespace Host {
	public static class Program {
		public static void Main(string[] args) {
			Player.start();
			string line;
			string output;
			while ((line = Console.ReadLine()) != null && Player.run(line, out output)) {
			}
		}
	}
}
