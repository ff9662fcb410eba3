/*
 * Shows a modal Yes/No dialog built from five Picture objects, which Init creates hidden and draws
 * on every redraw. Ask fades them in and then runs its own frame loop. The loop moves the cursor
 * image to the hovered answer and ends on a click on either answer. Ask then fades the pictures
 * out and returns the choice. Init must run before Ask.
 */
using System;

using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Kioku {
	/// <summary>
	/// ダイアログウィンドウを処理するクラスです。
	/// </summary>
	class DialogWindow {
		/// <summary>
		/// Set while Ask is in its loop; a nested Ask made during that time returns false at once
		/// without showing anything.
		/// </summary>
		static bool running = false;
		
		private static Picture dialog;
		private static Picture messagepic;
		private static Picture yes;
		private static Picture no;
		private static Picture cursor;
		
		/// <summary>
		/// 初期化します。
		/// </summary>
		public static void Init() {
			// ウィンドウに表示を追加
			dialog = new Picture();
			dialog.y = 0.5f;
			dialog.width = 0.6f;
			dialog.height = 0.35f;
			dialog.pictureformat = DirectX.TransparentFormat;
			dialog.Reset("dialog.png");
			dialog.Hide();
			
			messagepic = new Picture();
			messagepic.width = 0.45f;
			// The text is set per call in Ask and drawn into a 512 by 128 image; y keeps the
			// Picture default of 0.5, centring it on the dialog.
			messagepic.stringsize.Width = 512;
			messagepic.stringsize.Height = 128;
			messagepic.stringalignment = StringAlignment.Center;
			messagepic.pictureformat = DirectX.TransparentFormat;
			messagepic.Hide();
			
			yes = new Picture();
			yes.x = 0.4f;
			yes.y = 0.6f;
			// Width 0 makes Picture.Draw scale the width from the 0.07 height, keeping the text's
			// aspect.
			yes.width = 0f;
			yes.height = 0.07f;
			yes.pictureformat = DirectX.TransparentFormat;
			yes.Reset("Yes");
			yes.Hide();

			no = new Picture();
			// Mirrors Yes about the centre: 1 - 0.4 gives 0.6.
			no.x = 1-yes.x;
			no.y = yes.y;
			no.width = 0f;
			no.height = 0.07f;
			no.pictureformat = DirectX.TransparentFormat;
			no.Reset("No");
			no.Hide();

			cursor = new Picture();
			cursor.y = yes.y;
			cursor.width = 0f;
			cursor.height = 0.07f;
			cursor.pictureformat = DirectX.TransparentFormat;
			cursor.Reset("cursor.png");
			cursor.Hide();

			// 再描画時に表示されるオブジェクトを設定
			Window.Components += new EventHandler(Window_Components);
		}
		
		private static void Window_Components(object sender, EventArgs e) {
			dialog.Draw();
			messagepic.Draw();
			yes.Draw();
			no.Draw();
			cursor.Draw();
		}

		/// <summary>
		/// ダイアログを表示し、Yes・Noを答えさせます。
		/// </summary>
		/// <param name="message">メッセージ。</param>
		/// <returns>選択結果。</returns>
		public static bool Ask(string message) {
			if (!running) {
				bool result=false;
				
				running = true;
				
				messagepic.Reset(message);
				dialog.FadeIn(200);
				messagepic.FadeIn(200);
				yes.FadeIn(200);
				no.FadeIn(200);

				// Waits out the 200 ms fade so that input is read only once the dialog is fully
				// shown.
				Wait.Run(200);
				while (Window.While()) {

					// Hidden each frame and shown again only over an answer, so it disappears when
					// the mouse leaves both.
					cursor.Hide();
					if (yes.Contains(Mouse.PointF)) {
						cursor.Show();
						cursor.x = yes.x;
					}
					if (no.Contains(Mouse.PointF)) {
						cursor.Show();
						cursor.x = no.x;
					}

					// With no click, or a click outside both answers, the loop just redraws and
					// continues.
					if (Mouse.LeftClickTrigger) {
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

				dialog.FadeOut(200);
				messagepic.FadeOut(200);
				yes.FadeOut(200);
				no.FadeOut(200);

				// The second wait lets the fade-out finish before running is cleared.
				Wait.Run(200);
				
				running = false;
				
				return result;
			}
			else return false;
		}
	}
}
