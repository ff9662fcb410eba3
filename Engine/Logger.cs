using System;

using System.IO;

namespace Kioku {
	/// <summary>
	/// ログを処理するクラスです。
	/// </summary>
	class Logger {
		/// <summary>
		/// ログファイルに1行書き足します。
		/// </summary>
		/// <param name="line">書き足す行。</param>
		public static void Log(string line) {
			// The path is relative to the working directory. The file is created if missing.
			File.AppendAllText("Data\\Log.txt", line+Environment.NewLine);
		}
	}
}
