/*
 * Owns the game's form and the frame loop. Init builds the form and fonts, and DirectX.Init1 then
 * attaches a device to that form. Each Refresh clears the screen and draws every Components
 * handler inside one sprite batch. It then presents the frame, pumps window messages and updates
 * the mouse. Scenes nest loops on While, and Break ends the innermost one. Positions are fractions
 * of the client area, and RealX and RealY turn them into pixels.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

namespace Kioku {
	/// <summary>
	/// ゲームのウィンドウを処理するクラスです。
	/// </summary>
	class Window {
		/// <summary>
		/// ウィンドウのフォーム。
		/// </summary>
		public static Form Form;
		/// <summary>
		/// 文字画像の標準のフォント。
		/// </summary>
		public static Font NormalFont;
		/// <summary>
		/// 文字画像の小さいフォント。
		/// </summary>
		public static Font SmallFont;
		/// <summary>
		/// 再描画時に表示されるオブジェクト。登録順に描画します。
		/// </summary>
		public static event EventHandler Components;

		/// <summary>
		/// Break sets this flag and the next While clears it, so only the loop that checks next
		/// ends.
		/// </summary>
		private static bool breaking;
		/// <summary>
		/// Once the form has closed, every While returns false, so all nested loops unwind.
		/// </summary>
		private static bool closed;

		/// <summary>
		/// ウィンドウを作成します。
		/// </summary>
		/// <param name="title">タイトル。</param>
		/// <param name="size">クライアント領域の大きさ。</param>
		/// <param name="windowed">ウィンドウモードならtrue。</param>
		public static void Init(string title, Size size, bool windowed) {
			Form = new Form();
			Form.Text = title;
			Form.BackColor = Color.Black;
			Form.MaximizeBox = false;
			if (windowed) {
				Form.FormBorderStyle = FormBorderStyle.FixedSingle;
				Form.ClientSize = size;
			}
			else {
				Form.FormBorderStyle = FormBorderStyle.None;
				Form.StartPosition = FormStartPosition.Manual;
				// Full screen takes the primary screen's bounds with no border and ignores size.
				Form.Bounds = Screen.PrimaryScreen.Bounds;
			}
			Form.FormClosed += delegate { closed = true; };
			NormalFont = new Font(FontFamily.GenericSansSerif, 24, GraphicsUnit.Pixel);
			SmallFont = new Font(FontFamily.GenericSansSerif, 16, GraphicsUnit.Pixel);
		}

		/// <summary>
		/// デバイスが作成済みならtrue。
		/// </summary>
		public static bool Available {
			get { return DirectX.Device != null; }
		}

		/// <summary>
		/// ループを続けるならtrueを返します。Breakの直後は一度だけ、閉じた後はずっとfalseです。
		/// </summary>
		public static bool While() {
			if (closed) return false;
			if (breaking) {
				breaking = false;
				return false;
			}
			return true;
		}

		/// <summary>
		/// 実行中のループを抜けます。
		/// </summary>
		public static void Break() {
			breaking = true;
		}

		/// <summary>
		/// 1フレームを描画し、ウィンドウのイベントとマウスを処理します。
		/// </summary>
		public static void Refresh() {
			DirectX.Device.Clear(Color.Black);
			DirectX.Sprite.Begin();
			if (Components != null) Components(null, EventArgs.Empty);
			DirectX.Sprite.End();
			DirectX.Device.Present();
			// The input device is fed by the form's mouse messages, so updating after DoEvents
			// lets this frame read the clicks just handled.
			Application.DoEvents();
			Mouse.Update();
		}

		/// <summary>
		/// 0-1のX座標をピクセル単位に変換します。
		/// </summary>
		public static float RealX(float x) {
			return x*Form.ClientSize.Width;
		}
		/// <summary>
		/// 0-1のY座標をピクセル単位に変換します。
		/// </summary>
		public static float RealY(float y) {
			return y*Form.ClientSize.Height;
		}

		/// <summary>
		/// 点が(x, y)を中心とする幅w・高さhの矩形内にあればtrueを返します。
		/// </summary>
		public static bool Contains(float x, float y, float w, float h, float px, float py) {
			// Edges count as inside: with x 0.5 and w 0.2, px from 0.4 to 0.6 inclusive hits.
			return px >= x-w/2 && px <= x+w/2 && py >= y-h/2 && py <= y+h/2;
		}

		/// <summary>
		/// マウスカーソルをウィンドウ内に閉じ込めます。
		/// </summary>
		public static void MouseLock() {
			Cursor.Clip = Form.RectangleToScreen(Form.ClientRectangle);
		}
		/// <summary>
		/// マウスカーソルの閉じ込めを解除します。
		/// </summary>
		public static void MouseUnLock() {
			Cursor.Clip = Rectangle.Empty;
		}

		/// <summary>
		/// ウィンドウを解体します。
		/// </summary>
		public static void Dispose() {
			MouseUnLock();
			DirectX.Device.Dispose();
			Form.Dispose();
		}
	}
}
