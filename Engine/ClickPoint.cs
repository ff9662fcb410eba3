/*
 * Keeps a static list of clickable rectangles, each with a text label and a state string, and
 * reports which one the mouse selects. Init must run first: it creates the list and the shared
 * highlight image, and hooks the redraw event that draws the highlight and every label. Add fills
 * the list. Run is polled once per frame and returns the chosen state or null. Clear disposes the
 * labels and empties the list.
 */
using System;

using System.Collections;
using System.Drawing;

namespace Kioku {
	/// <summary>
	/// クリックポイントを処理するクラスです。
	/// </summary>
	class ClickPoint {
		/// <summary>
		/// Points in insertion order; Run tests them in this order, so on a click the earliest
		/// added point under the cursor wins.
		/// </summary>
		private static ArrayList arraylist;
		/// <summary>
		/// Single highlight shared by all points, moved to the cursor while any point is hovered.
		/// </summary>
		private static Picture hakkou_mini;
		
		private string name;
		private Picture namepic;
		private float x;
		private float y;
		private float width;
		private float height;
		private string state;
		
		/// <summary>
		/// 初期化します。
		/// </summary>
		public static void Init() {
			arraylist = new ArrayList();
			
			hakkou_mini = new Picture();
			hakkou_mini.width = 0.2f;
			hakkou_mini.height = 0.1f;
			hakkou_mini.pictureformat = DirectX.TransparentFormat;
			hakkou_mini.Reset("hakkou_mini.png");
			hakkou_mini.Hide();
			
			// 再描画時に表示されるオブジェクトを設定
			Window.Components += new EventHandler(Window_Components);
		}
		
		private static void Window_Components(object sender, EventArgs e) {
			hakkou_mini.Draw();
			foreach (ClickPoint cp in arraylist) cp.namepic.Draw();
		}
		
		/// <summary>
		/// 点を追加します。
		/// </summary>
		/// <param name="name">点名。</param>
		/// <param name="x">X座標。</param>
		/// <param name="y">Y座標。</param>
		/// <param name="width">幅。</param>
		/// <param name="height">高さ。</param>
		/// <param name="state">状態識別名。</param>
		public static void Add(string name, float x, float y, float width, float height, string state) {
			arraylist.Add(new ClickPoint(name, x, y, width, height, state));
		}
		
		/// <summary>
		/// 前方にあるマウスカーソルと重なった点を取り出します。
		/// </summary>
		/// <returns>取り出された点の状態識別名。</returns>
		public static string Run() {
			// Everything is hidden first so that only points still under the cursor this frame
			// become visible again below.
			hakkou_mini.Hide();
			foreach (ClickPoint cp in arraylist) cp.namepic.Hide();
			
			foreach (ClickPoint cp in arraylist) {
				if (Window.Contains(cp.x, cp.y, cp.width, cp.height,
					Mouse.PointF.X, Mouse.PointF.Y)) {
					
					// A click returns at once, leaving the labels hidden for this frame.
					if (Mouse.LeftClickTrigger) return cp.state;
					
					// Hover without a click makes the highlight and label follow the cursor; if
					// several points overlap, all their labels show, stacked at the cursor.
					hakkou_mini.Show();
					hakkou_mini.x = Mouse.PointF.X;
					hakkou_mini.y = Mouse.PointF.Y;
					cp.namepic.Show();
					cp.namepic.x = Mouse.PointF.X;
					cp.namepic.y = Mouse.PointF.Y;
				}
			}
			
			return null;
		}
		
		private ClickPoint(string name, float x, float y, float width, float height, string state) {
			namepic = new Picture();
			namepic.stringsize.Width = 256;
			namepic.stringsize.Height = 64;
			namepic.stringalignment = StringAlignment.Center;
			// Height stays 0, so Picture.Draw derives the vertical scale from the horizontal one
			// and keeps the text's aspect.
			namepic.width = 0.15f;
			namepic.alpha = 0;
			namepic.pictureformat  = DirectX.TransparentFormat;
			namepic.Reset(name);
			namepic.Hide();

			this.name = name;
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
			this.state = state;
		}

		/// <summary>
		/// 保存した全ての点を削除します。
		/// </summary>
		public static void Clear() {
			// The labels' textures are released before the list drops them; hakkou_mini is only
			// hidden because later points reuse it.
			foreach (ClickPoint cp in arraylist) cp.namepic.Dispose();
			hakkou_mini.Hide();
			arraylist.Clear();
		}
	}
}
