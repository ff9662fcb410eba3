/*
 * Displays dialogue boxes with a speaker name, a message and an optional picture, plus a Yes/No
 * variant. Init builds all eight Picture objects hidden and hooks a redraw handler that draws
 * them. Each public method resets the text and fades the relevant parts in over 200 ms. It then
 * waits, runs a frame loop until a click, fades the parts out and waits again before returning.
 * Every call therefore blocks for both fades plus the time until the click. The layout of
 * messagepic is set in each call because all variants share it.
 */
using System;

using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Kioku {
	/// <summary>
	/// メッセージウィンドウを処理するクラスです。
	/// </summary>
	class MessageWindow {
		/// <summary>
		/// Background panel; its width keeps the Picture default of 1, so it spans the window.
		/// </summary>
		private static Picture hakkou1;
		private static Picture hakkou_mini;
		private static Picture yes;
		private static Picture no;
		private static Picture cursor;
		/// <summary>
		/// Speaker name, drawn into a 256 by 64 text image placed over hakkou_mini.
		/// </summary>
		private static Picture speakerpic;
		private static Picture messagepic;
		private static Picture picturepic;

		public MessageWindow() {
		}

		/// <summary>
		/// 初期化します。
		/// </summary>
		public static void Init() {
			// ウィンドウに表示を追加
			hakkou1 = new Picture();
			hakkou1.y = 0.8f;
			hakkou1.height = 0.35f;
			hakkou1.pictureformat = DirectX.TransparentFormat;
			hakkou1.Reset("hakkou1.png");
			hakkou1.Hide();

			hakkou_mini = new Picture();
			hakkou_mini.x = 0.2f;
			hakkou_mini.y = 0.62f;
			hakkou_mini.width = 0.35f;
			hakkou_mini.height = 0.15f;
			hakkou_mini.pictureformat = DirectX.TransparentFormat;
			hakkou_mini.Reset("hakkou_mini.png");
			hakkou_mini.Hide();

			yes = new Picture();
			yes.x = 0.83f;
			yes.y = 0.75f;
			yes.width = 0f;
			yes.height = 0.07f;
			yes.pictureformat = DirectX.TransparentFormat;
			yes.Reset("Yes");
			yes.Hide();

			no = new Picture();
			no.x = yes.x;
			no.y = 0.85f;
			no.width = 0f;
			no.height = 0.07f;
			no.pictureformat = DirectX.TransparentFormat;
			no.Reset("No");
			no.Hide();

			cursor = new Picture();
			// Only x is fixed; Ask sets y to the hovered answer's row.
			cursor.x = yes.x;
			cursor.width = 0f;
			cursor.height = 0.07f;
			cursor.pictureformat = DirectX.TransparentFormat;
			cursor.Reset("cursor.png");
			cursor.Hide();

			speakerpic = new Picture();
			speakerpic.x = 0.2f;
			speakerpic.y = 0.62f;
			speakerpic.width = 0.25f;
			speakerpic.pictureformat = DirectX.TransparentFormat;
			speakerpic.stringsize.Width = 256;
			speakerpic.stringsize.Height = 64;
			speakerpic.stringalignment = StringAlignment.Center;
			speakerpic.Hide();

			// Shared by all variants; its x and text region are set in each call before Reset.
			messagepic = new Picture();
			messagepic.y = 0.85f;
			messagepic.stringsize.Width=1024;
			messagepic.stringsize.Height = 256;
			messagepic.width = 0.9f;
			messagepic.pictureformat = DirectX.TransparentFormat;
			messagepic.Hide();

			picturepic = new Picture();
			// Used only by the three-argument Show, to the left of the message.
			picturepic.x = 0.15f;
			picturepic.y = 0.8f;
			picturepic.width = 0f;
			picturepic.height = 0.25f;
			picturepic.pictureformat = DirectX.TransparentFormat;
			picturepic.Hide();


			// 再描画時に表示されるオブジェクトを設定
			Window.Components += new EventHandler(Window_Components);
		}

		private static void Window_Components(object sender, EventArgs e) {
			hakkou1.Draw();
			hakkou_mini.Draw();
			yes.Draw();
			no.Draw();
			cursor.Draw();
			speakerpic.Draw();
			messagepic.Draw();
			picturepic.Draw();
		}

		/// <summary>
		/// 話しかけのメッセージを表示します。
		/// </summary>
		/// <param name="speaker">話者。</param>
		/// <param name="message">メッセージ。</param>
		/// <param name="picture">画像。</param>
		public static void Show(string speaker, string message, string picture) {
			speakerpic.Reset(speaker);
			// With a picture, the text moves right to 0.68 and is laid out in 832 of the 1024
			// pixel width, leaving the left side for picturepic.
			messagepic.x = 0.68f;
			messagepic.stringregion.Width=832;
			messagepic.stringregion.Height = 256;
			messagepic.Reset(message);
			// The picture argument goes through Picture.Reset, so a colour name or plain text also
			// works when no resource matches.
			picturepic.Reset(picture);
			hakkou1.FadeIn(200);
			hakkou_mini.FadeIn(200);
			speakerpic.FadeIn(200);
			messagepic.FadeIn(200);
			picturepic.FadeIn(200);

			Wait.Run(200);
			while (Window.While()) {
				// Ends on Mouse.LeftClickState, not the LeftClickTrigger that DialogWindow uses.
				if (Mouse.LeftClickState) Window.Break();
				Window.Refresh();
			}

			hakkou1.FadeOut(200);
			hakkou_mini.FadeOut(200);
			speakerpic.FadeOut(200);
			messagepic.FadeOut(200);
			picturepic.FadeOut(200);

			Wait.Run(200);
		}
		/// <summary>
		/// 話しかけのメッセージを表示します。
		/// </summary>
		/// <param name="speaker">話者。</param>
		/// <param name="message">メッセージ。</param>
		public static void Show(string speaker, string message) {
			speakerpic.Reset(speaker);
			messagepic.x = 0.5f;
			// A zero region width makes Picture.Reset lay the text over the whole 1024 by 256
			// image; any height left from an earlier call is then ignored.
			messagepic.stringregion.Width = 0;
			messagepic.Reset(message);
			hakkou1.FadeIn(200);
			hakkou_mini.FadeIn(200);
			speakerpic.FadeIn(200);
			messagepic.FadeIn(200);

			Wait.Run(200);
			while (Window.While()) {
				if (Mouse.LeftClickState) Window.Break();
				Window.Refresh();
			}

			hakkou1.FadeOut(200);
			hakkou_mini.FadeOut(200);
			speakerpic.FadeOut(200);
			messagepic.FadeOut(200);

			Wait.Run(200);
		}
		/// <summary>
		/// ナレーションを表示します。
		/// </summary>
		/// <param name="message">メッセージ。</param>
		public static void Show(string message) {
			// Narration shows only the panel and the message; the speaker name and its plate stay
			// hidden.
			messagepic.x = 0.5f;
			messagepic.stringregion.Width = 0;
			messagepic.Reset(message);
			hakkou1.FadeIn(200);
			messagepic.FadeIn(200);

			Wait.Run(200);
			while (Window.While()) {
				if (Mouse.LeftClickState) Window.Break();
				Window.Refresh();
			}

			hakkou1.FadeOut(200);
			messagepic.FadeOut(200);

			Wait.Run(200);
		}
		/// <summary>
		/// 話しかけのメッセージを表示し、Yes・Noを答えさせる。
		/// </summary>
		/// <param name="speaker">話者。</param>
		/// <param name="message">メッセージ。</param>
		/// <returns>選択結果。</returns>
		public static bool Ask(string speaker, string message) {
			speakerpic.Reset(speaker);
			messagepic.x = 0.5f;
			// A 768 pixel region leaves the right side of the text image empty for the Yes and No
			// options at x 0.83.
			messagepic.stringregion.Width = 768;
			messagepic.stringregion.Height = 256;
			messagepic.Reset(message);
			// Hidden before the fade-in so that a cursor left from a previous call does not show.
			cursor.Hide();
			hakkou1.FadeIn(200);
			hakkou_mini.FadeIn(200);
			speakerpic.FadeIn(200);
			messagepic.FadeIn(200);
			yes.FadeIn(200);
			no.FadeIn(200);

			Wait.Run(200);
			bool result=false;
			while (Window.While()) {
				cursor.Hide();
				// The cursor stays at x 0.83 and jumps between the rows at 0.75 and 0.85.
				if (yes.Contains(Mouse.PointF)) {
					cursor.Show();
					cursor.y = yes.y;
				}
				if (no.Contains(Mouse.PointF)) {
					cursor.Show();
					cursor.y = no.y;
				}

				// A click outside both options keeps the loop running.
				if (Mouse.LeftClickState) {
					if (yes.Contains(Mouse.PointF)) {
						result = true;
						Window.Break();
					}
					if (no.Contains(Mouse.PointF)) {
						result = false;
						Window.Break();
					}
				}
				Window.Refresh();
			}
			cursor.Hide();

			hakkou1.FadeOut(200);
			hakkou_mini.FadeOut(200);
			speakerpic.FadeOut(200);
			messagepic.FadeOut(200);
			yes.FadeOut(200);
			no.FadeOut(200);

			Wait.Run(200);

			return result;
		}
	}
}
