/*
 * Unpacks the zip Data\Kioku.dat at start-up. Entries under MP3/ and Others/ are written as files
 * below a folder in the system temp path, keeping their subfolders. Every other file stays in
 * memory in SharedData.Entries, where StreamManager.Get serves it as a stream. Clear deletes the
 * written folder.
 */
using System;

using System.Collections;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Kioku {
	/// <summary>
	/// ゲームのデータアーカイブを処理するクラスです。
	/// </summary>
	class ArchiveManager {
		private static string temppath = Path.GetTempPath()+@"RenneTia_Kioku\";

		/// <summary>
		/// アーカイブを開き、BGMと壁紙を一時フォルダに書き出し、他のデータを保持します。
		/// </summary>
		public static void Init() {
			SharedData.Entries = new Hashtable();
			using (ZipFile zipfile = new ZipFile(@"Data\Kioku.dat")) {
				foreach (ZipEntry entry in zipfile) {
					if (!entry.IsFile) continue;
					byte[] data;
					using (Stream stream = zipfile.GetInputStream(entry)) {
						data = new BinaryReader(stream).ReadBytes((int)entry.Size);
					}
					// In-memory entries are keyed by bare file name, so two with one name in
					// different folders leave only the later one.
					if (entry.Name.StartsWith("MP3/") || entry.Name.StartsWith("Others/")) {
						string path = temppath+entry.Name.Replace('/', '\\');
						Directory.CreateDirectory(path.Substring(0, path.LastIndexOf('\\')));
						File.WriteAllBytes(path, data);
					}
					else SharedData.Entries[Path.GetFileName(entry.Name)] = data;
				}
			}
		}

		/// <summary>
		/// 一時フォルダに書き出したデータを削除します。
		/// </summary>
		public static void Clear() {
			if (Directory.Exists(temppath)) Directory.Delete(temppath, true);
		}
	}
}
