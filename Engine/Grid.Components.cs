/*
 * Draws a faint white grid of nine vertical and nine horizontal lines at tenths of the window,
 * reusing one Picture made on the first call.
 */
using System;

using System.Drawing;

namespace Kioku {
	/// <summary>
	/// グリッドを処理するクラスです。
	/// </summary>
	partial class Grid {
		private static Picture line;

		private static void Window_Components(object sender, EventArgs e) {
			if (line == null) {
				line = new Picture();
				line.Reset("White");
				line.alpha = 64;
			}
			// 0.1刻みの縦線と横線
			for (int i = 1; i < 10; i++) {
				line.x = i/10f;
				line.y = 0.5f;
				line.width = 0.002f;
				line.height = 1;
				line.Draw();
				line.x = 0.5f;
				line.y = i/10f;
				line.width = 1;
				line.height = 0.002f;
				line.Draw();
			}
		}
	}
}
