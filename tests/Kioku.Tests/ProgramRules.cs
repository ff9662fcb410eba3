/*
 * Checks the rules each program's own code keeps beneath the jobs. The save round trip goes
 * through the nested GameData type, reached by name through Engine. The other tests go through
 * Game: the difficulty questions, losing a battle, the padlock and numeron locks, the site
 * corner's browser launch and its failure log, closing the window and the pause menu's question.
 * Digit samples a box of the screen and Turn uses it to wait until one dial turn shows and
 * settles. Questions walks through the questions of a new game.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace Kioku.Tests {
	/// <summary>The rules and branches of each program's own code that its jobs rest on.</summary>
	public class ProgramRules {
		[Theory, InlineData("jp"), InlineData("en")]
		public void GameDataSurvivesSaveAndLoadAndResetKeepsTheClearStatus(string program) {
			Engine engine = Engine.Of(program);
			string folder = Path.Combine(Path.GetTempPath(), "kioku-data-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(folder, "Data"));
			// GameData is used relative to the current directory, so the process is first pointed
			// at a fresh folder that already holds Data.
			Environment.CurrentDirectory = folder;
			Func<string, int> get = name => (int)engine.Get("Program+GameData", name);
			engine.Set("Program+GameData", "Scene", 22);
			engine.Set("Program+GameData", "Phase", 5);
			engine.Set("Program+GameData", "Cleared", 2);
			engine.Call("Program+GameData", "Save");
			// Scene is set to 3 between Save and Load, so reading 22 afterwards shows that Load
			// took the value from the file and didn't just keep the field.
			engine.Set("Program+GameData", "Scene", 3);
			engine.Call("Program+GameData", "Load");
			Assert.Equal(22, get("Scene"));
			Assert.Equal(5, get("Phase"));
			// Reset must clear Scene and Phase yet leave Cleared at 2.
			engine.Call("Program+GameData", "Reset");
			Assert.Equal(0, get("Scene"));
			Assert.Equal(0, get("Phase"));
			Assert.Equal(2, get("Cleared"));

			// With every file ending in Game.sav gone, Load falls back to defaults: Cleared and
			// Scene read 0 and the log gets the given line.
			foreach (string file in Directory.GetFiles(folder, "*Game.sav", SearchOption.AllDirectories)) File.Delete(file);
			engine.Call("Program+GameData", "Load");
			Assert.Equal(0, get("Cleared"));
			Assert.Equal(0, get("Scene"));
			string log = File.ReadAllText(Directory.GetFiles(folder, "*Log.txt", SearchOption.AllDirectories)[0]);
			Assert.Contains("セーブデータが無い為デフォルト設定で起動します", log);
			Directory.Delete(folder, true);
		}

		/// <summary>Answers No to every question of a new game, and counts them.</summary>
		static int Questions(Game game) {
			// Starts from the title menu and picks its 0.63 entry.
			game.Await(() => game.MenuAt(0.91f), "the title menu");
			game.ClickUntil(0.5f, 0.63f, () => !game.MenuAt(0.91f), "the new game");
			int questions = 0;
			while (true) {
				game.Await(() => game.MessageShown() || game.MenuAt(0.91f), "a question or the title menu");
				// The title menu with no message over it means the questions are over, so the
				// count answered so far is returned.
				if (!game.MessageShown()) return questions;
				// A message without white at the answer spot (0.83, 0.85) isn't a question, and -1
				// reports a new game that asked none.
				if (!game.Any(0.83f, 0.85f, 0.04f, 0.04f, Game.White)) return -1;
				questions++;
				game.Answer(0.83f, 0.85f);
			}
		}

		[Theory, InlineData("jp"), InlineData("en")]
		public void NewGameOffersTheDifficultiesThatTheClearStatusOpened(string program) {
			using (var game = new Game(program, Game.Save(scene: 5, phase: 24, cleared: 1, hard: 1))) {
				game.ToTitle();
				// a hard game saved at phase 24 counts as cleared twice: very hard, hard or easy
				Assert.Equal(3, Questions(game));
				// Answering those questions left 2 in index 9 of the save.
				Assert.Equal(2, game.ReadSave()[9]);
				game.WriteSave(Game.Save(scene: 5, phase: 3, cleared: 1));
				// Cleared once at an unfinished phase offers one difficulty fewer, two questions.
				Assert.Equal(2, Questions(game));
				game.WriteSave(Game.Save(scene: 5, phase: 3, cleared: 0));
				// With cleared 0 the first message has no answer spot, so the result is -1.
				Assert.Equal(-1, Questions(game));
			}
		}

		[Theory, InlineData("jp"), InlineData("en")]
		public void LosingABattleReturnsToTheTitle(string program) {
			using (var game = new Game(program, Game.Save(scene: 1, phase: 12))) {
				game.ToTitle();
				game.Load();
				game.Until(game.Battle, "the battle");
				// The battle starts with no input, and the title menu must come back on its own;
				// 180 is passed as the last argument.
				game.Until(() => game.MenuAt(0.91f), "the title menu", 180);
			}
		}

		[Theory, InlineData("jp"), InlineData("en")]
		public void ThePadlockOpensWithTheScrollsNumber(string program) {
			using (var game = new Game(program, Game.Save(scene: 22, phase: 6))) {
				game.ToTitle();
				game.Load();
				game.Until(() => game.LabelAt(0.62f, 0.4f), "the kitchen's cupboard");
				game.Click(0.62f, 0.4f);
				game.Until(() => game.LabelAt(0.78f, 0.2f), "the padlock");
				float[] dials = { 0.45f, 0.56f, 0.67f, 0.78f };
				int[] number = { 4, 9, 8, 9 };
				// Each of the four dials, stacked down the column at x 0.78, is turned its count
				// from number one Turn at a time, so each step is seen on screen before the next.
				for (int dial = 0; dial < 4; dial++)
					for (int i = 0; i < number[dial]; i++) Turn(game, 0.78f, dials[dial]);
				game.Click(0.78f, 0.2f);
				// the cupboard opens on the kitchen's ghost
				game.Until(game.MessageShown, "the cupboard's messages");
				game.ClickUntil(0.5f, 0.3f, game.Battle, "the kitchen's ghost");
			}
		}

		[Theory, InlineData("jp"), InlineData("en")]
		public void ClosingTheWindowEndsTheProgramAsQuitDoes(string program) {
			using (var game = new Game(program)) {
				game.ToTitle();
				game.CloseWindow();
				Assert.True(game.Exited());
				Assert.False(Directory.Exists(game.Extracted));
				Assert.True(File.Exists(Path.Combine(game.Folder, "Data", "System.sav")));
			}
		}

		[Theory, InlineData("jp"), InlineData("en")]
		public void TheSiteCornerStartsTheBrowserThatTheRegistryNames(string program) {
			using (var game = new Game(program)) {
				string browser = Path.Combine(game.Folder, "browser.sh"), opened = Path.Combine(game.Folder, "opened");
				File.WriteAllText(browser, "#!/bin/sh\necho \"$@\" > '" + opened + "'\n");
				Game.Run("chmod", "+x " + browser);
				// The key's default value, the entry with an empty name, is the quoted script path
				// followed by %1.
				string key = Path.Combine(game.Folder, "registry", "ClassesRoot", "http", "shell", "open", "command");
				Directory.CreateDirectory(key);
				File.WriteAllText(Path.Combine(key, "values.xml"),
					"<values><value name=\"\" type=\"string\">&quot;" + browser + "&quot; %1</value></values>");
				game.ToTitle();
				game.ClickUntil(0.095f, 0.9f, game.MessageShown, "the question");
				game.ClickUntil(0.83f, 0.75f, () => File.Exists(opened), "the browser");
				// The expected address depends on English.
				Assert.Contains(game.English ? "http://games.example/" : "http://rennetia.example/", File.ReadAllText(opened));
			}
		}

		[Theory, InlineData("jp"), InlineData("en")]
		public void TheSiteCornerLogsTheFailureWhenNoBrowserIsRegistered(string program) {
			using (var game = new Game(program)) {
				game.ToTitle();
				game.ClickUntil(0.095f, 0.9f, game.MessageShown, "the question");
				string log = Path.Combine(game.Folder, "Data", "Log.txt");
				game.Await(game.MessageShown, "the question");
				game.Answer(0.83f, 0.75f);
				// With no browser registered, answering at (0.83, 0.75) must write Log.txt naming
				// an Exception and then show a failure message.
				game.Until(() => File.Exists(log), "the log");
				game.Await(game.MessageShown, "the failure message");
				Assert.Contains("Exception", File.ReadAllText(log));
			}
		}

		[Theory, InlineData("jp"), InlineData("en")]
		public void BackToTheTitleAsksOnlyWhenTheGameIsNotSaved(string program) {
			using (var game = new Game(program, Game.Save(scene: 19, phase: 3))) {
				game.ToTitle();
				game.Load();
				game.Until(() => game.LabelAt(0.5f, 0.4f), "the hall");
				game.Click(0.1f, 0.2f, 3);
				game.Await(() => game.MenuAt(0.66f), "the pause menu");
				game.Click(0.5f, 0.66f);
				game.Await(game.MessageShown, "the question");
				// On the unsaved game the entry asks first, and answering at (0.83, 0.85) stays in
				// the pause menu; after SaveFromPause the same entry goes straight to the title.
				game.Answer(0.83f, 0.85f);
				game.Await(() => game.MenuAt(0.66f), "the pause menu again");
				game.SaveFromPause();
				game.Click(0.5f, 0.66f);
				game.Until(() => game.MenuAt(0.91f), "the title menu");
			}
		}
	
		/// <summary>The picture in the box of a dial or a hint centred on (x, y).</summary>
		static Color[] Digit(Game game, float x, float y) {
			using (Bitmap b = game.Capture()) {
				// The box is a tenth of the width by a fifth of the height. On a 640 by 480
				// capture that is 64 by 96 pixels, and pixel i sits at column i % 64 and row i /
				// 64 of the box.
				var pixels = new Color[(int)(0.1f * b.Width) * (int)(0.2f * b.Height)];
				for (int i = 0; i < pixels.Length; i++)
					pixels[i] = b.GetPixel((int)((x - 0.05f) * b.Width) + i % (int)(0.1f * b.Width), (int)((y - 0.1f) * b.Height) + i / (int)(0.1f * b.Width));
				return pixels;
			}
		}

		static void Turn(Game game, float x, float y) {
			Color[] before = Digit(game, x, y);
			game.Click(x, y);
			game.Move(0.5f, 0.1f);
			// last starts as before, so the first capture that differs can't pass alone: the turn
			// counts only when two captures in a row agree and differ from before.
			Color[] last = before;
			// turned, and the same in two frames: the label under the mouse is gone
			game.Until(() => {
				Color[] now = Digit(game, x, y);
				bool turned = !now.SequenceEqual(before) && now.SequenceEqual(last);
				last = now;
				return turned;
			}, "the dial to turn");
		}

		[Theory, InlineData("jp"), InlineData("en")]
		public void TheNumeronLockCountsEatsAndBites(string program) {
			using (var game = new Game(program, Game.Save(scene: 40, phase: 19))) {
				game.ToTitle();
				game.Load();
				game.Until(() => game.LabelAt(0.62f, 0.62f), "the gadget");
				game.Click(0.62f, 0.62f);
				game.Until(() => game.LabelAt(0.85f, 0.75f), "the lock");
				game.Move(0.5f, 0.1f);
				// With the mouse away, the eat and bite boxes are captured empty; every later turn
				// is compared with these.
				Color[] noeat = Digit(game, 0.41f, 0.52f), nobite = Digit(game, 0.7f, 0.52f);
				float[] dials = { 0.26f, 0.41f, 0.55f, 0.7f };
				int[] answer = new int[4];
				for (int dial = 0; dial < 4; dial++) {
					int eats = 0, bites = 0;
					// with the other dials at 0, a dial's number is one eat where it belongs, one bite where another one does
					for (int number = 1; number <= 10; number++) {
						// Ten turns per dial, counted from 1. A change in the eat box records that
						// count as the dial's answer, and a change in the bite box adds a bite.
						Turn(game, dials[dial], 0.74f);
						if (!Digit(game, 0.41f, 0.52f).SequenceEqual(noeat)) { eats++; answer[dial] = number; }
						if (!Digit(game, 0.7f, 0.52f).SequenceEqual(nobite)) bites++;
					}
					// One eat and three bites over ten turns means the dial hit its own digit once
					// and each of the other three dials' digits once.
					Assert.Equal(1, eats);
					Assert.Equal(3, bites);
				}
				for (int dial = 0; dial < 4; dial++)
					for (int i = 0; i < answer[dial]; i++) Turn(game, dials[dial], 0.74f);
				game.Click(0.85f, 0.75f);
				game.Until(game.MessageShown, "what the lock kept");
				game.ClickUntil(0.5f, 0.1f, () => game.Idle(0.5f, 0.95f), "the room again");
				// Opening the lock takes the loaded phase 19 to 20 in index 3.
				Assert.Equal(20, game.PauseAndSave()[3]);
			}
		}
	}
}
