using System;

using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX.Direct3D;

namespace Kioku {
	/// <summary>
	/// 描画デバイスを処理するクラスです。
	/// </summary>
	class DirectX {
		/// <summary>
		/// 描画デバイス。
		/// </summary>
		public static Device Device;
		/// <summary>
		/// 画像を描くスプライト。
		/// </summary>
		public static Sprite Sprite;
		/// <summary>
		/// 透過ありの画像フォーマット。
		/// </summary>
		public static Format TransparentFormat = Format.A8R8G8B8;
		/// <summary>
		/// 透過なしの画像フォーマット。
		/// </summary>
		public static Format OpaqueFormat = Format.X8R8G8B8;

		/// <summary>
		/// この画面で表示できない設定を直します。
		/// </summary>
		/// <param name="size">ウィンドウの大きさ。</param>
		/// <param name="windowed">ウィンドウモード。</param>
		public static void Check(ref Size size, ref bool windowed) {
			// The working area excludes the taskbar.
			Rectangle area = Screen.PrimaryScreen.WorkingArea;
			// Full screen sizes and windowed sizes that already fit are left unchanged.
			if (windowed && (size.Width > area.Width || size.Height > area.Height)) {
				// 4:3のまま画面に収める
				int height = System.Math.Min(area.Height, area.Width*3/4)*9/10;
				size = new Size(height*4/3, height);
			}
		}

		/// <summary>
		/// フォームに描画デバイスを作成します。
		/// </summary>
		/// <param name="form">描画先のフォーム。</param>
		public static void Init1(Form form) {
			Device = new Device(form);
			Sprite = new Sprite(Device);
		}

		/// <summary>
		/// 画像の準備ができた後、ウィンドウを表示します。
		/// </summary>
		public static void Init2() {
			// DoEvents lets the form paint before the first frame loop starts.
			Window.Form.Show();
			Application.DoEvents();
		}
	}
}
