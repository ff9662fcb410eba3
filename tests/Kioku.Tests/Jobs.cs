/*
 * Drives each program, jp and en, through one player-facing job per test. Every test builds a Game
 * for the program, sometimes seeded with an array from Game.Save. It reaches the title through
 * WaitWindow or ToTitle, then clicks at fractional window coordinates and waits on screen
 * conditions such as MessageShown, MenuAt and LabelAt. What a job left behind is read back through
 * PauseAndSave, SaveFromPause or the files under Folder and Extracted. The using block disposes
 * the Game at the end of each run.
 */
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
				// The logo counts as shown only when the centre sample has red above 40 while the
				// sample at a tenth of the width stays at 10 or less, so a window that is bright
				// all over doesn't pass.
				game.Until(() => game.Any(0.5f, 0.5f, 0.01f, 0.01f, c => c.R > 40) && !game.Any(0.1f, 0.5f, 0.01f, 0.01f, c => c.R > 10), "the logo");
				game.Until(game.MessageShown, "the first-play help over the title");
				// The title menu is taken to be up when its entry at 0.91 of the height shows with
				// no message over it; the entries at 0.63 and 0.77 are checked afterwards.
				game.ClickUntil(0.5f, 0.3f, () => game.MenuAt(0.91f) && !game.MessageShown(), "the title menu");
				Assert.True(game.MenuAt(0.63f) && game.MenuAt(0.77f));
			}
		}

		[Theory, InlineData("jp"), InlineData("en")]
		public void QuitSavesTheSettingsAndDeletesTheExtractedData(string program) {
			using (var game = new Game(program, firstplay: null)) {
				game.WaitWindow();
				game.ClickUntil(0.5f, 0.3f, () => game.MenuAt(0.91f) && !game.MessageShown(), "the title menu");
				// The last entry at 0.91 is clicked until the process exits with code 0, and only
				// then are the extracted folder and the settings file checked.
				game.ClickUntil(0.5f, 0.91f, () => game.Exited(0), "the end");
				Assert.False(Directory.Exists(game.Extracted));
				byte[] settings = File.ReadAllBytes(Path.Combine(game.Folder, "Data", "System.sav"));
				// Byte 9 of System.sav must read 0 after quitting a run that had no seeded save;
				// the ending test expects 1 in that place after the credits.
				Assert.Equal(0, settings[9]);
			}
		}
	
		[Theory, InlineData("jp"), InlineData("en")]
		public void NewGameGoesThroughTheIntroIntoTheHouse(string program) {
			using (var game = new Game(program)) {
				game.ToTitle();
				game.ClickUntil(0.5f, 0.63f, () => !game.MenuAt(0.91f), "the new game");
				game.Until(game.MessageShown, "the narration");
				// the front door's click point stands at (0.4, 0.7); the hall's "go ahead" at (0.5, 0.4)
				game.ClickUntil(0.4f, 0.7f, () => game.Idle(0.5f, 0.4f), "the hall", 240);
				int[] saved = game.PauseAndSave();
				// Index 0 holds the scene: the pause test loads scene 19 and reads 19 back from
				// SaveFromPause()[0].
				Assert.Equal(19, saved[0]);
				Assert.Equal(0, saved[3]);
			}
		}

		[Theory, InlineData("jp"), InlineData("en")]
		public void LoadGameResumesTheSavedRoom(string program) {
			int[] save = Game.Save(scene: 22, phase: 4, tansu: 1);
			using (var game = new Game(program, save)) {
				game.ToTitle();
				game.Load();
				// the kitchen's sink
				game.Until(() => game.LabelAt(0.65f, 0.6f), "the kitchen");
				// The whole array must equal the seeded one, so loading and then saving again in
				// the kitchen changes nothing.
				Assert.Equal(save, game.PauseAndSave());
			}
		}

		[Theory, InlineData("jp"), InlineData("en")]
		public void ExploringMovesCountsStepsAndTriesTheShutters(string program) {
			using (var game = new Game(program, Game.Save(scene: 1, phase: 1))) {
				game.ToTitle();
				game.Load();
				game.Until(() => game.LabelAt(0.5f, 0.95f), "the corridor");
				game.Click(0.5f, 0.97f);
				game.Until(() => game.LabelAt(0.03f, 0.5f), "the other side");
				// the shutters, then their message
				game.Click(0.78f, 0.4f);
				game.Until(game.MessageShown, "the shutters' message");
				game.ClickUntil(0.5f, 0.2f, () => game.Idle(0.78f, 0.4f), "the corridor again");
				int[] saved = game.PauseAndSave();
				// Starting from scene 1, one move in the corridor leaves 2 in index 0.
				Assert.Equal(2, saved[0]);
				Assert.Equal(1, saved[5]);
				Assert.Equal(1, saved[1]);
			}
		}

		[Theory, InlineData("jp"), InlineData("en")]
		public void PauseMenuShowsTheMapSavesAndGoesBack(string program) {
			using (var game = new Game(program, Game.Save(scene: 19, phase: 3))) {
				game.ToTitle();
				game.Load();
				game.Until(() => game.LabelAt(0.5f, 0.4f), "the hall");
				game.Click(0.1f, 0.2f, 3);
				game.Await(() => game.MenuAt(0.42f), "the pause menu");
				game.Click(0.5f, 0.42f);
				// the floor map covers the window
				game.Await(() => game.Any(0.1f, 0.1f, 0.01f, 0.01f, Game.Light), "the floor map");
				game.Click(0.5f, 0.1f);
				game.Await(() => game.MenuAt(0.54f), "the pause menu again");
				Assert.Equal(19, game.SaveFromPause()[0]);
				game.Click(0.1f, 0.2f, 3);
				game.Until(() => game.LabelAt(0.5f, 0.4f), "the hall again");
			}
		}

		[Theory, InlineData("jp"), InlineData("en")]
		public void TakingTheSwordMovesTheStoryOn(string program) {
			using (var game = new Game(program, Game.Save(scene: 29, phase: 0, step: 5))) {
				game.ToTitle();
				game.Load();
				game.Until(() => game.LabelAt(0.97f, 0.5f), "the tokonoma room");
				game.Click(0.72f, 0.88f);
				game.Until(game.MessageShown, "the sword's messages");
				game.ClickUntil(0.72f, 0.88f, () => game.Idle(0.97f, 0.5f), "the room again");
				int[] saved = game.PauseAndSave();
				// Index 3 rises by one from the loaded phase, here from 0 to 1; the battle and
				// numeron tests expect the same rise.
				Assert.Equal(1, saved[3]);
				Assert.Equal(0, saved[5]);
			}
		}

		[Theory, InlineData("jp"), InlineData("en")]
		public void WinningTheFirstBattleMovesTheStoryOn(string program) {
			using (var game = new Game(program, Game.Save(scene: 14, phase: 2))) {
				game.ToTitle();
				game.Load();
				game.Until(() => game.LabelAt(0.5f, 0.95f), "the corridor");
				game.Click(0.5f, 0.97f);
				game.Until(game.MessageShown, "the warning");
				game.ClickUntil(0.5f, 0.3f, game.Battle, "the battle");
				game.Fight();
				game.ClickUntil(0.5f, 0.3f, () => game.Idle(0.5f, 0.95f), "the corridor again");
				Assert.Equal(3, game.PauseAndSave()[3]);
			}
		}

		[Theory, InlineData("jp"), InlineData("en")]
		public void TheEndingRollsTheCreditsAndSavesTheClearStatus(string program) {
			using (var game = new Game(program, Game.Save(scene: 23, phase: 24))) {
				game.ToTitle();
				game.ClickUntil(0.5f, 0.77f, game.MessageShown, "the question before the credits");
				game.Await(game.MessageShown, "the question before the credits");
				game.Answer(0.83f, 0.75f);
				// The clicks go on, with 600 passed as the last argument, until the save file is
				// 44 bytes long and its byte 9 reads 1.
				game.ClickUntil(0.5f, 0.3f, () => new FileInfo(game.SavePath).Length == 44 && game.ReadSave()[9] == 1, "the save after the credits", 600);
				game.ClickUntil(0.5f, 0.3f, () => game.MenuAt(0.91f), "the title menu");
			}
		}
	}
}
