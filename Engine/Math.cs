using System;

namespace Kioku {
	/// <summary>
	/// 数学関数クラスです。
	/// </summary>
	class Math {
		/// <summary>
		/// 整数を制限します。
		/// </summary>
		/// <param name="value">制限する値。</param>
		/// <param name="min">最小値。</param>
		/// <param name="max">最大値。</param>
		/// <returns>制限した値。</returns>
		public static int Limit(int value, int min, int max) {
			// Min is applied first, so if min exceeds max the result is max: Limit(5, 10, 3) gives
			// 3.
			if (value < min) value = min;
			if (value > max) value = max;
			return value;
		}

		/// <summary>
		/// 実数を制限します。
		/// </summary>
		/// <param name="value">制限する値。</param>
		/// <param name="min">最小値。</param>
		/// <param name="max">最大値。</param>
		/// <returns>制限した値。</returns>
		public static float LimitF(float value, float min, float max) {
			if (value < min) value = min;
			if (value > max) value = max;
			return value;
		}

		/// <summary>
		/// 2点間の距離の2乗の値を返します。
		/// </summary>
		/// <remarks>
		/// 距離の2乗の値をそのまま使うと、本来の距離の2乗に比例して判定を厳しくできます。
		/// </remarks>
		/// <param name="x1">点1のX座標。</param>
		/// <param name="y1">点1のY座標。</param>
		/// <param name="x2">点2のX座標。</param>
		/// <param name="y2">点2のY座標。</param>
		/// <returns>2点間の距離の2乗。</returns>
		public static float Distance2(float x1, float y1, float x2, float y2) {
			// No square root is taken, so compare the result against a squared threshold. Points
			// (0,0) and (3,4) give 25, not 5.
			return (x2-x1)*(x2-x1) + (y2-y1)*(y2-y1);
		}
	}
}
