/*
 * Shows a borderless black 320x80 window in the middle of the screen with white centred "Now
 * Loading..." text, and closes it later. Close must follow Show, since form is only set there.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

namespace Kioku {
	/// <summary>
	/// 読み込み中に表示する小さいウィンドウを処理するクラスです。
	/// </summary>
	class Splash {
		private static Form form;

		/// <summary>
		/// 表示します。
		/// </summary>
		public static void Show() {
			form = new Form();
			form.FormBorderStyle = FormBorderStyle.None;
			form.StartPosition = FormStartPosition.CenterScreen;
			form.ClientSize = new Size(320, 80);
			form.BackColor = Color.Black;
			Label label = new Label();
			label.Dock = DockStyle.Fill;
			label.ForeColor = Color.White;
			label.TextAlign = ContentAlignment.MiddleCenter;
			label.Text = "Now Loading...";
			form.Controls.Add(label);
			form.Show();
			// DoEvents handles pending messages so the form can paint before the caller goes on
			// with loading on this thread.
			Application.DoEvents();
		}

		/// <summary>
		/// 閉じます。
		/// </summary>
		public static void Close() {
			form.Close();
		}
	}
}
