using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Kioku.Tests {
	/// <summary>One run of a program, started as the README starts it, in a copy of its output folder.</summary>
	sealed class Game : IDisposable {
		public static readonly string Root = FindRoot();
		public readonly string Folder;
		public readonly string Temp;
		public readonly bool English;
		readonly Process process;
		string window;
		Rectangle client;

		/// <param name="program">"jp" (Kioku) or "en" (Kioku English).</param>
		/// <param name="save">The values of Data\Game.sav to start from, or null for none.</param>
		/// <param name="firstplay">Null: no settings file; else the saved first-play flag.</param>
		public Game(string program, int[] save = null, bool? firstplay = false) {
			English = program == "en";
			string configuration = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name;
			string output = Path.Combine(Root, English ? "KiokuEnglish" : "Kioku", "bin", configuration, "net48");
			Folder = Path.Combine(Path.GetTempPath(), "kioku-test-" + Guid.NewGuid().ToString("N"));
			Temp = Path.Combine(Folder, "tmp");
			Directory.CreateDirectory(Temp);
			// Saved games and the log are left out, so a run starts with none from another run.
			foreach (string file in Directory.GetFiles(output, "*", SearchOption.AllDirectories)) {
				string copy = Folder + file.Substring(output.Length);
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				if (!copy.EndsWith(".sav") && !copy.EndsWith("Log.txt")) File.Copy(file, copy);
			}
			// Written after the copy, so it is the only Game.sav.
			if (save != null) WriteSave(save);
			if (firstplay != null) {
				// Two ints and two bools: 4 + 4 + 1 + 1 = 10 bytes, the first-play flag at byte 9.
				using (var w = new BinaryWriter(File.Create(Path.Combine(Folder, "Data", "System.sav")))) {
					w.Write(800); w.Write(600); w.Write(true); w.Write(firstplay.Value);
				}
			}
			var info = new ProcessStartInfo("mono", English ? "KiokuEnglish.exe" : "Kioku.exe") {
				WorkingDirectory = Folder, UseShellExecute = false,
			};
			// Mono then matches file names regardless of case and of backslashes.
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			// Temporary files, the extracted data among them, go inside the run's folder.
			info.EnvironmentVariables["TMPDIR"] = Temp;
			// Registry values are kept per run.
			info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(Folder, "registry");
			process = Process.Start(info);
		}

		static string FindRoot() {
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "Kioku.slnx"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			return dir;
		}

		public string Title { get { return English ? "Memory" : "記憶"; } }
		public string SavePath { get { return Path.Combine(Folder, "Data", "Game.sav"); } }
		public string Extracted { get { return Path.Combine(Temp, "RenneTia_Kioku"); } }

		public void WriteSave(int[] values) {
			// Each value takes 4 bytes, so eleven make 44.
			using (var w = new BinaryWriter(File.Create(SavePath))) foreach (int v in values) w.Write(v);
		}

		public int[] ReadSave() {
			byte[] data = File.ReadAllBytes(SavePath);
			// A trailing part shorter than 4 bytes is dropped.
			return Enumerable.Range(0, data.Length / 4).Select(i => BitConverter.ToInt32(data, i * 4)).ToArray();
		}

		/// <summary>A saved game: Scene, Amado, Windowghost, Phase, Tansu_Masaki, Step, Hole, Salt, Uwaan, Cleared, Hard.</summary>
		public static int[] Save(int scene, int phase, int cleared = 0, int hard = 0, int salt = 0, int tansu = 0, int step = 0, int amado = 0) {
			// Windowghost and Uwaan are always 1, Hole always 0.
			return new[] { scene, amado, 1, phase, tansu, step, 0, salt, 1, cleared, hard };
		}

		public static string Run(string file, string arguments) {
			var info = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = System.Text.Encoding.UTF8 };
			using (Process p = Process.Start(info)) {
				// Output is read to its end before waiting, so a full pipe cannot stall the tool.
				string output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return output;
			}
		}

		/// <summary>Waits for the game's window and reads where its client area lies.</summary>
		public void WaitWindow() {
			Until(() => (window = Find(Title, out client)) != null, "the window " + Title);
		}

		/// <summary>The X window with that name, and its client area.</summary>
		public static string Find(string title, out Rectangle area) {
			area = Rectangle.Empty;
			// "." matches every window with a name.
			foreach (string id in Run("xdotool", "search --name .").Split('\n').Where(s => s != "")) {
				if (Run("xdotool", "getwindowname " + id).Trim() != title) continue;
				string[] geometry = Run("xdotool", "getwindowgeometry --shell " + id).Split('\n');
				Func<string, int> get = key => int.Parse(geometry.First(l => l.StartsWith(key + "=")).Substring(key.Length + 1));
				// Windows narrower than 100 pixels are passed over even when the title matches;
				// with no match the result is null and Rectangle.Empty.
				if (get("WIDTH") < 100) continue;
				area = new Rectangle(get("X"), get("Y"), get("WIDTH"), get("HEIGHT"));
				return id;
			}
			return null;
		}

		public void Move(float x, float y) {
			// Fractions of the client area, truncated to whole pixels.
			Run("xdotool", string.Format("mousemove {0} {1}", client.X + (int)(x * client.Width), client.Y + (int)(y * client.Height)));
		}

		public void Click(float x, float y, int button = 1) {
			Move(x, y);
			Run("xdotool", "click " + button);
		}

		/// <summary>What the window shows now.</summary>
		public Bitmap Capture() {
			IntPtr display = XOpenDisplay(null);
			IntPtr image = XGetImage(display, (IntPtr)long.Parse(window), 0, 0, (uint)client.Width, (uint)client.Height, ~0UL, 2);
			var bitmap = new Bitmap(client.Width, client.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			var bits = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), System.Drawing.Imaging.ImageLockMode.WriteOnly, bitmap.PixelFormat);
			// The image's data pointer and row stride are read out of the XImage by offset.
			IntPtr data = Marshal.ReadIntPtr(image, 16);
			int stride = Marshal.ReadInt32(image, 44);
			// Rows are copied one at a time since the image's stride may differ from the bitmap's;
			// each pixel is taken as four bytes.
			var row = new byte[client.Width * 4];
			for (int y = 0; y < client.Height; y++) {
				Marshal.Copy(data + y * stride, row, 0, row.Length);
				Marshal.Copy(row, 0, bits.Scan0 + y * bits.Stride, row.Length);
			}
			bitmap.UnlockBits(bits);
			XFree(data);
			XFree(image);
			XCloseDisplay(display);
			return bitmap;
		}

		/// <summary>True when some pixel of the box centred on (x, y) matches.</summary>
		public bool Any(float x, float y, float w, float h, Func<Color, bool> match) {
			using (Bitmap b = Capture()) return Any(b, x, y, w, h, match);
		}

		public static bool Any(Bitmap b, float x, float y, float w, float h, Func<Color, bool> match) {
			// The range is half-open and pixels outside the bitmap are skipped: x 0.5 and w 0.3 on
			// 400 pixels test columns 140 to 259.
			for (int px = (int)((x - w / 2) * b.Width); px < (int)((x + w / 2) * b.Width); px++)
				for (int py = (int)((y - h / 2) * b.Height); py < (int)((y + h / 2) * b.Height); py++)
					if (px >= 0 && py >= 0 && px < b.Width && py < b.Height && match(b.GetPixel(px, py))) return true;
			return false;
		}

		public static bool Light(Color c) { return c.R > 150 && c.G > 150 && c.B > 150; }
		public static bool White(Color c) { return c.R > 240 && c.G > 240 && c.B > 240; }

		/// <summary>The message window's panel covers the bottom of the window.</summary>
		public bool MessageShown() { return Any(0.01f, 0.95f, 0.01f, 0.01f, Light); }

		/// <summary>Menu text (title or pause menu) stands at the height y.</summary>
		public bool MenuAt(float y) { return Any(0.5f, y, 0.3f, 0.06f, White); }

		/// <summary>Hovers (x, y) and tells whether a click point's label pops up there.</summary>
		public bool LabelAt(float x, float y) {
			Move(x, y);
			// The label is looked for 0.09 to either side; with no name given, this gives false
			// after a second instead of throwing.
			return Until(() => Any(x - 0.09f, y, 0.01f, 0.01f, Light) || Any(x + 0.09f, y, 0.01f, 0.01f, Light), null, 1);
		}

		/// <summary>The scene waits for the mouse with no message up, and (x, y) has a click point.</summary>
		public bool Idle(float x, float y) { return LabelAt(x, y) && Steady() && !MessageShown(); }

		/// <summary>Clicks through messages, with the mouse at (x, y), until done() holds.</summary>
		public void ClickUntil(float x, float y, Func<bool> done, string what, int seconds = 120) {
			// done() is checked before each click, so nothing more is clicked once it holds.
			Until(() => { if (done()) return true; Click(x, y); Thread.Sleep(300); return false; }, what, seconds);
		}

		/// <summary>Polls until the condition holds; fails with what was awaited (when given) after the time out.</summary>
		public bool Until(Func<bool> condition, string what, int seconds = 60) {
			var watch = Stopwatch.StartNew();
			while (watch.Elapsed.TotalSeconds < seconds) {
				// Whether the game had ended is read before the condition, so a condition met in
				// its last moment still counts.
				bool ended = process.HasExited;
				if (condition()) return true;
				if (ended && what != null) throw new Exception("the game ended while waiting for " + what);
				Thread.Sleep(100);
			}
			// Without a name, an ended game or a timeout just gives false.
			if (what != null) throw new TimeoutException("waited for " + what);
			return false;
		}

		public bool Exited(int seconds = 30) { return process.WaitForExit(seconds * 1000); }

		/// <summary>True when two frames a tenth of a second apart are the same: no fade runs, the scene waits for the mouse.</summary>
		public bool Steady() {
			using (Bitmap a = Capture()) {
				Thread.Sleep(100);
				using (Bitmap b = Capture()) return Same(a, b);
			}
		}

		static bool Same(Bitmap a, Bitmap b) {
			// Every eighth pixel is compared; both bitmaps must be the same size.
			for (int y = 0; y < a.Height; y += 8)
				for (int x = 0; x < a.Width; x += 8)
					if (a.GetPixel(x, y) != b.GetPixel(x, y)) return false;
			return true;
		}

		/// <summary>Waits for the state, with its fades over.</summary>
		public void Await(Func<bool> state, string what, int seconds = 60) {
			// Steady() after the state, so a fade still running keeps the wait going.
			Until(() => state() && Steady(), what, seconds);
		}

		/// <summary>Waits through the opening for the title menu.</summary>
		public void ToTitle() {
			WaitWindow();
			Await(() => MenuAt(0.91f), "the title menu", 90);
		}

		/// <summary>Clicks "Load game" on the title menu and waits for the menu to fade out.</summary>
		public void Load() {
			ClickUntil(0.5f, 0.77f, () => !Any(0.5f, 0.7f, 0.3f, 0.3f, Light), "the saved game");
		}

		/// <summary>Opens the pause menu, saves, and returns what was saved.</summary>
		public int[] PauseAndSave() {
			Click(0.1f, 0.2f, 3);
			Await(() => MenuAt(0.54f), "the pause menu");
			return SaveFromPause();
		}

		/// <summary>Saves from the pause menu and returns what was saved.</summary>
		public int[] SaveFromPause() {
			// The old save is deleted so the wait below sees only the new one.
			File.Delete(SavePath);
			Click(0.5f, 0.54f);
			Await(MessageShown, "the question to save");
			Answer(0.83f, 0.75f);
			Until(() => File.Exists(SavePath), "the save");
			Await(MessageShown, "the confirmation");
			Answer(0.5f, 0.1f);
			Await(() => MenuAt(0.54f), "the pause menu again");
			return ReadSave();
		}

		/// <summary>Clicks (x, y) until the message or question that waits there starts to go.</summary>
		public void Answer(float x, float y) {
			// Captured before the first click, so any change from then ends the clicking.
			using (Bitmap before = Capture())
				ClickUntil(x, y, () => { using (Bitmap now = Capture()) return !Same(before, now); }, "the answer");
		}

		/// <summary>The blue veil over the screen while a ghost battle runs.</summary>
		public bool Battle() { return Any(0.01f, 0.02f, 0.01f, 0.01f, c => c.B > c.R + 20); }

		/// <summary>Slashes at every ghost that comes within reach until the battle ends.</summary>
		public void Fight() {
			Until(Battle, "the battle");
			Until(() => {
				using (Bitmap b = Capture()) {
					Rectangle ghost = Box(b, Light);
					// Only light shapes taller than half the window count as a ghost within reach;
					// its centre is clicked.
					if (ghost.Height > b.Height / 2) Click((ghost.X + ghost.Width / 2f) / b.Width, (ghost.Y + ghost.Height / 2f) / b.Height);
				}
				return !Battle();
			}, "the end of the battle", 300);
		}

		/// <summary>The bounding box of the pixels that match, looked at every fourth pixel.</summary>
		public static Rectangle Box(Bitmap b, Func<Color, bool> match) {
			int left = b.Width, top = b.Height, right = -1, bottom = -1;
			for (int y = 0; y < b.Height; y += 4)
				for (int x = 0; x < b.Width; x += 4)
					if (match(b.GetPixel(x, y))) {
						left = Math.Min(left, x); right = Math.Max(right, x);
						top = Math.Min(top, y); bottom = Math.Max(bottom, y);
					}
			// FromLTRB leaves out the last sampled column and row, so one matching pixel gives a
			// box of size zero.
			return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right, bottom);
		}

		/// <summary>Sends the window manager's close request, as the window's close button does.</summary>
		public void CloseWindow() {
			IntPtr display = XOpenDisplay(null);
			var e = new XClientMessageEvent {
				type = 33, window = (IntPtr)long.Parse(window), format = 32,
				message_type = XInternAtom(display, "WM_PROTOCOLS", false),
				l0 = XInternAtom(display, "WM_DELETE_WINDOW", false),
			};
			XSendEvent(display, e.window, false, IntPtr.Zero, ref e);
			XCloseDisplay(display);
		}

		/// <summary>
		/// Padded to the size of a whole X event.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 192)]
		struct XClientMessageEvent {
			public int type; public IntPtr serial; public int send_event; public IntPtr display; public IntPtr window;
			public IntPtr message_type; public int format; public IntPtr l0, l1, l2, l3, l4;
		}
		[DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(string name);
		[DllImport("libX11.so.6")] static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
		[DllImport("libX11.so.6")] static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XClientMessageEvent e);
		[DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);
		[DllImport("libX11.so.6")] static extern IntPtr XGetImage(IntPtr display, IntPtr window, int x, int y, uint width, uint height, ulong planes, int format);
		[DllImport("libX11.so.6")] static extern int XFree(IntPtr data);

		public void Dispose() {
			// Only a game still running is killed; a folder that cannot be removed does not fail
			// the test.
			if (!process.HasExited) process.Kill();
			process.WaitForExit();
			try { Directory.Delete(Folder, true); } catch (IOException) { }
		}
	}
}
