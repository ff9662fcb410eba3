/*
 * Tests the engine's basic rules on the Japanese program: loop breaking, centred hit boxes, click
 * triggers from real X input, picture sizing and tweens, fallbacks for missing names, and default
 * settings. Tests that need a window call engine.Window first and draw inside engine.Run.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using Xunit;

namespace Kioku.Tests {
	/// <summary>The engine's rules that every scene rests on, through the Japanese program's copy of the engine.</summary>
	public class EngineRules {
		readonly Engine engine = Engine.Japanese;

		bool While() { return (bool)engine.Call("Window", "While"); }
		void Break() { engine.Call("Window", "Break"); }

		[Fact]
		public void BreakEndsTheInnermostLoopOnlyOnce() {
			int outer = 0, inner = 0;
			while (While()) {
				outer++;
				for (int i = 0; While(); i++) {
					inner++;
					if (i == 2) Break();
				}
				if (outer == 2) Break();
			}
			// The inner loop runs i = 0, 1, 2 per outer turn, and its Break takes effect at the
			// next check. Two outer turns give 2 and 6. The outer Break was consumed, so the next
			// While is true again.
			Assert.Equal(2, outer);
			Assert.Equal(6, inner);
			Assert.True(While());
		}

		[Fact]
		public void ContainsIsTheBoxCentredOnThePoint() {
			Func<float, float, float, float, float, float, bool> contains =
				(x, y, w, h, px, py) => (bool)engine.Call("Window", "Contains", x, y, w, h, px, py);
			// A 0.2 by 0.1 box centred at 0.5 spans x 0.4 to 0.6 and y 0.45 to 0.55, so (0.59,
			// 0.54) is in while x 0.61 and y 0.56 are out.
			Assert.True(contains(0.5f, 0.5f, 0.2f, 0.1f, 0.59f, 0.54f));
			Assert.False(contains(0.5f, 0.5f, 0.2f, 0.1f, 0.61f, 0.5f));
			Assert.False(contains(0.5f, 0.5f, 0.2f, 0.1f, 0.5f, 0.56f));
			// the edge strip "look right"
			Assert.True(contains(0.97f, 0.5f, 0.065f, 1f, 0.99f, 0.05f));
			// The strip 0.065 wide at 0.97 spans 0.9375 to 1.0025 across the full height, so 0.99
			// near the top hits and 0.93 misses.
			Assert.False(contains(0.97f, 0.5f, 0.065f, 1f, 0.93f, 0.5f));
		}

		[Fact]
		public void AClickBetweenTwoFramesTriggersInOneFrame() {
			engine.Window();
			Rectangle area;
			// Finds the 400x300 window titled Engine and puts the pointer at a quarter of its
			// width and half its height.
			string id = Game.Find("Engine", out area);
			Game.Run("xdotool", string.Format("mousemove {0} {1}", area.X + area.Width / 4, area.Y + area.Height / 2));
			Game.Run("xdotool", "mousedown 1");
			Game.Run("xdotool", "mouseup 1");
			Func<string, bool> mouse = name => (bool)engine.Get("Mouse", name);
			int frames = 0;
			while (!engine.Run(() => { engine.Call("Window", "Refresh"); return mouse("LeftClickTrigger"); })) Assert.True(++frames < 120);
			// LeftClickState holds in the trigger frame whether or not the release was read
			// together with the press.
			Assert.True(mouse("LeftClickState"));
			PointF point = (PointF)engine.Get("Mouse", "PointF");
			// Pixel (100, 150) of the 400x300 client reads as (0.25, 0.5), checked to two
			// decimals.
			Assert.Equal(0.25f, point.X, 2);
			Assert.Equal(0.5f, point.Y, 2);
			// A further frame with no input clears both the trigger and, with the button up, the
			// state.
			engine.Run(() => engine.Call("Window", "Refresh"));
			Assert.False(mouse("LeftClickTrigger"));
			Assert.False(mouse("LeftClickState"));

			Game.Run("xdotool", "click 3");
			frames = 0;
			while (!engine.Run(() => { engine.Call("Window", "Refresh"); return mouse("RightClickTrigger"); })) Assert.True(++frames < 120);
			Assert.False(mouse("LeftClickTrigger"));
		}

		object NewPicture() { return Activator.CreateInstance(engine.Type("Picture")); }
		void Field(object picture, string name, object value) { engine.Type("Picture").GetField(name).SetValue(picture, value); }

		[Fact]
		public void ContainsUsesTheSizeOfTheDecodedPicture() {
			engine.Window();
			using (var wide = new Bitmap(20, 10))
			using (var ms = new MemoryStream()) {
				wide.Save(ms, ImageFormat.Png);
				((Hashtable)engine.Get("SharedData", "Entries"))["wide.png"] = ms.ToArray();
			}
			engine.Run(() => {
				object picture = NewPicture();
				Field(picture, "width", 0f);
				Field(picture, "height", 0.2f);
				// The test expects Reset, given width 0, to take the width from the image's 2:1
				// shape.
				picture.GetType().GetMethod("Reset").Invoke(picture, new object[] { "wide.png" });
				Func<float, float, bool> contains = (x, y) => (bool)picture.GetType().GetMethod("Contains", new[] { typeof(PointF) }).Invoke(picture, new object[] { new PointF(x, y) });
				// 20x10 at a fifth of the height is three tenths of the width wide
				Assert.True(contains(0.64f, 0.59f));
				Assert.False(contains(0.66f, 0.5f));
				Assert.False(contains(0.5f, 0.61f));
				return 0;
			});
		}

		[Fact]
		public void AFinishedMoveOrFadeEndsOnItsTarget() {
			engine.Window();
			engine.Run(() => {
				object picture = NewPicture();
				Type type = picture.GetType();
				type.GetMethod("Reset").Invoke(picture, new object[] { "Red" });
				// Sou's move, and the pause menu's veil, with a frame drawn well past their period
				type.GetMethod("Move").Invoke(picture, new object[] { 0.6f, 0.43f, 20u });
				type.GetMethod("FadeIn", new[] { typeof(uint), typeof(int) }).Invoke(picture, new object[] { 20u, 128 });
				System.Threading.Thread.Sleep(60);
				object sprite = engine.Get("DirectX", "Sprite");
				sprite.GetType().GetMethod("Begin").Invoke(sprite, null);
				// Draw runs between Begin and End, as Window.Refresh runs Components, and must
				// land exactly on the targets, not short of them.
				type.GetMethod("Draw").Invoke(picture, null);
				sprite.GetType().GetMethod("End").Invoke(sprite, null);
				Assert.Equal(0.6f, (float)type.GetField("x").GetValue(picture));
				Assert.Equal(0.43f, (float)type.GetField("y").GetValue(picture));
				Assert.Equal(128, (int)type.GetField("alpha").GetValue(picture));
				return 0;
			});
		}

		[Fact]
		public void AMissingNameFallsBackToAColourOrAText() {
			engine.Window();
			// StreamManager.Get throws FileNotFoundException for a name not in the entries.
			Assert.ThrowsAny<Exception>(() => engine.Call("StreamManager", "Get", "missing.png"));
			engine.Run(() => {
				Func<string, int> width = name => {
					object picture = NewPicture();
					picture.GetType().GetMethod("Reset").Invoke(picture, new object[] { name });
					// Reads the width of the private texture's top level: the colour name Red
					// gives 1 pixel, and a missing file gives something wider than 16.
					object texture = engine.Type("Picture").GetField("texture", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(picture);
					object description = texture.GetType().GetMethod("GetLevelDescription").Invoke(texture, new object[] { 0 });
					return (int)description.GetType().GetField("Width").GetValue(description);
				};
				Assert.Equal(1, width("Red"));
				Assert.True(width("missing.png") > 16);
				return 0;
			});
		}

		[Fact]
		public void SettingsDefaultToAFittingWindowForAFirstPlay() {
			// The settings are read only once, by SystemData's static constructor. The defaults
			// appear only if SystemData has not yet been used in this process, and 800x600 must
			// fit the working area for DirectX.Check to keep it.
			string folder = Path.Combine(Path.GetTempPath(), "kioku-settings-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(folder, "Data"));
			Environment.CurrentDirectory = folder;
			Assert.Equal(new Size(800, 600), (Size)engine.Get("SystemData", "windowsize"));
			Assert.True((bool)engine.Get("SystemData", "windowed"));
			Assert.True((bool)engine.Get("SystemData", "firstplay"));
			Directory.Delete(folder, true);
		}
	}
}
