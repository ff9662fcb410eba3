using System.IO;
using Xunit;

namespace Kioku.Tests {
	/// <summary>One test a job in each program, played with the mouse from the program's start.</summary>
	public class Jobs {
		[Theory, InlineData("jp"), InlineData("en")]
		public void StartShowsTheOpeningThenTheTitleMenu(string program) {
			using (var game = new Game(program, firstplay: null)) {
				game.WaitWindow();
				Assert.True(File.Exists(Path.Combine(game.Extracted, "MP3", "kioku.mp3")));
				game.Until(() => game.Any(0.5f, 0.5f, 0.01f, 0.01f, c => c.R > 40) && !game.Any(0.1f, 0.5f, 0.01f, 0.01f, c => c.R > 10), "the logo");
				game.Until(game.MessageShown, "the first-play help over the title");
				game.ClickUntil(0.5f, 0.3f, () => game.MenuAt(0.91f) && !game.MessageShown(), "the title menu");
				Assert.True(game.MenuAt(0.63f) && game.MenuAt(0.77f));
			}
		}

		[Theory, InlineData("jp"), InlineData("en")]
		public void QuitSavesTheSettingsAndDeletesTheExtractedData(string program) {
			using (var game = new Game(program, firstplay: null)) {
				game.WaitWindow();
				game.ClickUntil(0.5f, 0.3f, () => game.MenuAt(0.91f) && !game.MessageShown(), "the title menu");
				game.Click(0.5f, 0.91f);
				Assert.True(game.Exited());
				Assert.False(Directory.Exists(game.Extracted));
				byte[] settings = File.ReadAllBytes(Path.Combine(game.Folder, "Data", "System.sav"));
				Assert.Equal(0, settings[9]);
			}
		}
	}
}
