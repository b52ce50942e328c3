using System;
using System.IO;
using Xunit;
using Example;

namespace Tests {
	public class StartTests : GameTest {
		/// <summary>
		/// The README's lines, piped through the start as CI does: talking with a choice, picking
		/// up, combining, using an item, walking to the other level, saving and loading.
		/// </summary>
		[Fact]
		public void PlaythroughFromTheReadmeRunsToTheEnd() {
			TextReader input = Console.In;
			TextWriter output = Console.Out;
			var shown = new StringWriter();
			try {
				Console.SetIn(new StreamReader(Path.Combine(AppContext.BaseDirectory, "playthrough.txt")));
				Console.SetOut(shown);
				Assert.Equal(0, Program.Main());
			} finally {
				Console.SetIn(input);
				Console.SetOut(output);
			}
			string[] views = shown.ToString().Split("> ");
			Assert.Contains("ContentText \"Then welcome aboard, friend!\"", Array.Find(views, view => view.StartsWith("ui Choice0")));
			Assert.Contains("MessengerText \"Game saved\"", shown.ToString());
			Assert.StartsWith("call LoadAutoSave", views[views.Length - 2]);
			Assert.Contains("level Forest, state Running, player at (2.9, 0.3)", views[views.Length - 1]);
			Assert.Contains("inventory shut: Shell, Key", views[views.Length - 1]);
		}
	}
}
