using System;

using System.IO;

namespace Kioku {
	/// <summary>
	/// アーカイブのデータをストリームで渡すクラスです。
	/// </summary>
	class StreamManager {
		/// <summary>
		/// データのストリームを作成します。
		/// </summary>
		/// <param name="name">ファイル名。</param>
		/// <returns>データのストリーム。</returns>
		public static Stream Get(string name) {
			byte[] data = (byte[])SharedData.Entries[name];
			// A null entry is reported as FileNotFoundException rather than returned.
			if (data == null) throw new FileNotFoundException(name);
			// Read-only stream over the stored array, so callers cannot alter the archive data.
			return new MemoryStream(data, false);
		}
	}
}
