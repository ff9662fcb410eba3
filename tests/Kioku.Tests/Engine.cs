/*
 * Loads a built game assembly into the test process and reaches its static members by reflection.
 * Run queues work to one background thread and blocks until it ends, so the form, device and mouse
 * are made and used on one thread. Window opens a 400x300 window once per Engine, with an empty
 * entry table instead of the archive.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Kioku.Tests {
	/// <summary>A program's assembly loaded into the test process, its classes reached by name.
	/// Window and Mouse work run on one thread of their own, as the game's own loop does.</summary>
	sealed class Engine {
		public static readonly Engine Japanese = new Engine("Kioku", "Kioku.exe");
		public static readonly Engine English = new Engine("KiokuEnglish", "KiokuEnglish.exe");
		/// <summary>
		/// Any name but "en" gives the Japanese program.
		/// </summary>
		public static Engine Of(string program) { return program == "en" ? English : Japanese; }

		public readonly Assembly Assembly;
		readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		bool windowed;

		Engine(string folder, string exe) {
			// The configuration is taken from the folder above the test's output folder, and the
			// game is loaded from the build of the same name.
			string configuration = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name;
			Assembly = Assembly.LoadFrom(Path.Combine(Game.Root, folder, "bin", configuration, "net48", exe));
			var thread = new Thread(() => { foreach (Action action in queue.GetConsumingEnumerable()) action(); });
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// Looks in the Kioku namespace first, then takes the name as full, and throws if neither
		/// exists.
		/// </summary>
		public Type Type(string name) { return Assembly.GetType("Kioku." + name) ?? Assembly.GetType(name, true); }

		public object Get(string type, string member) {
			Type t = Type(type);
			FieldInfo field = t.GetField(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			// A static field of that name is read in preference to a property.
			return field != null ? field.GetValue(null) : t.GetProperty(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
		}

		public void Set(string type, string member, object value) {
			Type t = Type(type);
			FieldInfo field = t.GetField(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (field != null) field.SetValue(null, value);
			else t.GetProperty(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
		}

		public object Call(string type, string method, params object[] args) {
			try {
				// Arguments must not be null, because the overload is chosen by their runtime
				// types. Exceptions thrown by the method come out unwrapped.
				return Type(type).GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null,
					Array.ConvertAll(args, a => a.GetType()), null).Invoke(null, args);
			}
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		/// <summary>Runs on the engine's thread and waits for it.</summary>
		public T Run<T>(Func<T> function) {
			T result = default(T);
			Exception error = null;
			using (var done = new ManualResetEventSlim()) {
				// The result or exception is captured on the engine thread and returned or
				// rethrown here after the wait.
				queue.Add(() => { try { result = function(); } catch (Exception e) { error = e; } done.Set(); });
				done.Wait();
			}
			if (error != null) throw error;
			return result;
		}

		/// <summary>Opens the game's window and device once, as Program.Init does, with no data but what a test adds.</summary>
		public void Window() {
			Run(() => {
				// Later calls return at once, so every test of this Engine shares one window.
				if (windowed) return 0;
				Set("SharedData", "Entries", new System.Collections.Hashtable());
				Call("Window", "Init", "Engine", new System.Drawing.Size(400, 300), true);
				Call("DirectX", "Init1", Get("Window", "Form"));
				Call("Mouse", "Init", 512);
				Call("DirectX", "Init2");
				windowed = true;
				return 0;
			});
		}
	}
}
