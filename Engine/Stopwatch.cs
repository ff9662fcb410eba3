using System;

namespace Kioku {
	/// <summary>
	/// 経過時間を計るクラスです。
	/// </summary>
	class Stopwatch {
		/// <summary>
		/// Starts counting on construction, so Reset is only needed to restart.
		/// </summary>
		private System.Diagnostics.Stopwatch stopwatch = System.Diagnostics.Stopwatch.StartNew();
		private int milliseconds;

		/// <summary>
		/// 計測を今から始め直します。
		/// </summary>
		public void Reset() {
			stopwatch.Reset();
			stopwatch.Start();
		}

		/// <summary>
		/// 計測開始からの経過時間を取ります。
		/// </summary>
		public void Split() {
			// Milliseconds changes only when Split is called.
			milliseconds = (int)stopwatch.ElapsedMilliseconds;
		}

		/// <summary>
		/// Splitした時点の経過時間（ミリ秒）
		/// </summary>
		public int Milliseconds {
			get { return milliseconds; }
		}
	}
}
