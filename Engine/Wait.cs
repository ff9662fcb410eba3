using System;

namespace Kioku {
	/// <summary>
	/// 待機を処理するクラスです。
	/// </summary>
	class Wait {
		/// <summary>
		/// 待機します。
		/// </summary>
		/// <param name="period">待機時間。</param>
		public static void Run(int period) {
			Stopwatch stopwatch = new Stopwatch();
			while (Window.While()) {
				stopwatch.Split();
				// Ends once more than period ms have passed, or earlier if the window loop stops.
				if (stopwatch.Milliseconds > period) Window.Break();
				Window.Refresh();
			}
		}
	}
}
