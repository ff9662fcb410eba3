/*
 * Loads the window size, window mode and first-play flag from Data\System.sav when the class is
 * first used. Save writes them back in the same order: two Int32 values, then two Booleans.
 */
using System;

using System.Drawing;
using System.IO;

namespace Kioku {
	/// <summary>
	/// ゲームの設定を処理するクラスです。
	/// </summary>
	class SystemData {
		/// <summary>
		/// ウィンドウの大きさ
		/// </summary>
		public static Size windowsize;
		/// <summary>
		/// ウィンドウモード
		/// </summary>
		public static bool windowed;
		/// <summary>
		/// 初めてのプレイ
		/// </summary>
		public static bool firstplay;

		static SystemData() {
			try {
				using (FileStream fs = new FileStream("Data\\System.sav", FileMode.Open)) {
					using (BinaryReader br = new BinaryReader(fs)) {
						windowsize = new Size(br.ReadInt32(), br.ReadInt32());
						windowed = br.ReadBoolean();
						firstplay = br.ReadBoolean();
					}
				}
			}
			catch {
				windowsize = new Size(800, 600);
				windowed = true;
				firstplay = true;
				DirectX.Check(ref windowsize, ref windowed);
			}
		}

		/// <summary>
		/// 設定を保存します。
		/// </summary>
		public static void Save() {
			using (FileStream fs = new FileStream("Data\\System.sav", FileMode.Create)) {
				using (BinaryWriter bw = new BinaryWriter(fs)) {
					bw.Write(windowsize.Width);
					bw.Write(windowsize.Height);
					bw.Write(windowed);
					bw.Write(firstplay);
				}
			}
		}
	}
}
