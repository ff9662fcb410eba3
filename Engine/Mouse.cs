/*
 * Turns buffered button events and the cursor position into mouse state for each frame. Init binds
 * the device to Window.Form, so Window.Init must come first. Window.Refresh calls Update once per
 * frame, and Update drains the events since its last call. Show and Hide call the system cursor
 * only when visibility changes.
 */
using System;

using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX.DirectInput;

namespace Kioku {
	/// <summary>
	/// マウスを処理するクラスです。
	/// </summary>
	class Mouse {
		/// <summary>
		/// クライアント領域上のカーソル位置（0-1）
		/// </summary>
		public static PointF PointF;
		/// <summary>
		/// 左ボタンが押された直後のフレームならtrue。
		/// </summary>
		public static bool LeftClickTrigger;
		/// <summary>
		/// 右ボタンが押された直後のフレームならtrue。
		/// </summary>
		public static bool RightClickTrigger;
		/// <summary>
		/// 左ボタンが押されているか、前回から押されたならtrue。
		/// </summary>
		public static bool LeftClickState;

		private static Device device;
		private static bool leftdown;
		private static bool visible = true;

		/// <summary>
		/// 初期化します。
		/// </summary>
		/// <param name="buffersize">入力を溜めるバッファの大きさ。</param>
		public static void Init(int buffersize) {
			device = new Device(Window.Form, buffersize);
		}

		/// <summary>
		/// 前回から溜まった入力で状態を更新します。
		/// </summary>
		public static void Update() {
			// Triggers are cleared on each call, so a press raises them for one Update only.
			LeftClickTrigger = false;
			RightClickTrigger = false;
			foreach (BufferedData data in device.GetBufferedData()) {
				bool down = data.Data != 0;
				if (data.Offset == MouseOffset.Button0) {
					if (down) LeftClickTrigger = true;
					leftdown = down;
				}
				if (data.Offset == MouseOffset.Button1 && down) RightClickTrigger = true;
			}
			// A press and release both read in one Update still leave LeftClickState true for that
			// frame, although leftdown ends false.
			LeftClickState = leftdown || LeftClickTrigger;

			Point point = Window.Form.PointToClient(Cursor.Position);
			// Position is a fraction of the client size: pixel 100 of a 400-wide client gives
			// 0.25, and a cursor outside the client gives values outside 0-1.
			PointF.X = (float)point.X/Window.Form.ClientSize.Width;
			PointF.Y = (float)point.Y/Window.Form.ClientSize.Height;
		}

		/// <summary>
		/// システムのカーソルを表示します。
		/// </summary>
		public static void Show() {
			if (!visible) Cursor.Show();
			visible = true;
		}
		/// <summary>
		/// システムのカーソルを隠します。
		/// </summary>
		public static void Hide() {
			if (visible) Cursor.Hide();
			visible = false;
		}
	}
}
