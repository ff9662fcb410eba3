using System;

using Microsoft.DirectX;

namespace Kioku {
	/// <summary>
	/// グリッドを処理するクラスです。
	/// </summary>
	partial class Grid {
		/// <summary>
		/// 初期化します。
		/// </summary>
		public static void Init() {
			// 再描画時に表示されるオブジェクトを設定
			Window.Components += new EventHandler(Window_Components);
		}
	}
}
