using System;
using UnityEngine;

namespace Example {
	/// <summary>
	/// The start: plays the engine's part. Reads commands from standard input, one a line, and
	/// prints what the player sees after each. Exits with 1 when a script threw or a command
	/// failed.
	/// </summary>
	public static class Program {
		public static int Main() {
			Player.Start();
			Console.WriteLine(Player.Describe());
			int failed = 0;
			string line;
			while ((line = Console.ReadLine()) != null) {
				Console.WriteLine("> " + line);
				try {
					if (!Player.Run(line)) {
						throw new ArgumentException("unknown command");
					}
				} catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) {
					Console.WriteLine(e.Message);
					failed++;
					continue;
				}
				Console.WriteLine(Player.Describe());
			}
			return Engine.exceptionCount > 0 || failed > 0 ? 1 : 0;
		}
	}
}
