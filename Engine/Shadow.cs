/*
 * Draws a cursor shadow that follows the mouse on every redraw once Init has hooked it; Show and
 * Hide toggle its alpha.
 */
using System;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Kioku {
	/// <summary>
	/// マウスカーソルの影を処理するクラスです。
	/// </summary>
	class Shadow {
		private static Picture picture;
		
		/// <summary>
		/// 初期化します。
		/// </summary>
		public static void Init() {
			// ウィンドウに表示を追加
			picture = new Picture();
			// Width 2 is twice the default full width of 1; the height follows the texture's
			// aspect.
			picture.width = 2;
			picture.pictureformat  = DirectX.TransparentFormat;
			picture.Reset("shadow.png");
			picture.Hide();

			// 再描画時に表示されるオブジェクトを設定
			Window.Components += new EventHandler(Window_Components);
		}
		
		private static void Window_Components(object sender, EventArgs e) {
			// The position is refreshed from the mouse right before each draw.
			picture.x = Mouse.PointF.X;
			picture.y = Mouse.PointF.Y;
			picture.Draw();
		}

		/// <summary>
		/// 影を表示します。
		/// </summary>
		public static void Show() {
			picture.Show();
		}
		/// <summary>
		/// 影を非表示にします。
		/// </summary>
		public static void Hide() {
			picture.Hide();
		}
	}
}
