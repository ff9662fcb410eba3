/*
 * Wraps an AudioVideoPlayback Audio object for a music file read from a fixed folder under the
 * temp directory. Its Ending event is wired to either rewind the track (repeat) or stop it.
 */
using System;

using System.IO;
using Microsoft.DirectX.AudioVideoPlayback;

namespace Kioku {
	/// <summary>
	/// BGMを処理するクラスです。
	/// </summary>
	class MP3 : IDisposable {
		private bool repeat;
		private Audio audio;

		/// <summary>
		/// BGMファイルを作成します。
		/// </summary>
		/// <param name="name">ファイル名。</param>
		/// <param name="repeat">繰返しの有無。</param>
		public MP3(string name, bool repeat) {
			audio = new Audio(Path.GetTempPath()+@"RenneTia_Kioku\MP3\" + name);
			this.repeat = repeat;
			if (repeat) audio.Ending += new EventHandler(Loop);
			else audio.Ending += new EventHandler(End);
		}

		/// <summary>
		/// BGMファイルを解体します。
		/// </summary>
		public virtual void Dispose() {
			audio.Dispose();
		}

		/// <summary>
		/// BGMを再生します。
		/// </summary>
		public void Play() {
			if (Window.Available) {
				audio.Stop();
				audio.Play();
				// Volume 0 is full level on this scale and undoes the -10000 that Stop sets.
				audio.Volume = 0;
			}
		}
		/// <summary>
		/// BGMを再生し、再生終了まで待機します。
		/// </summary>
		public void PlaySync() {
			if (Window.Available) {
				audio.Play();
				audio.Volume = 0;
				// Blocks, redrawing each frame, until Playing turns false.
				while (Window.While()) {
					if (!audio.Playing) Window.Break();
					Window.Refresh();
				}
			}
		}
		/// <summary>
		/// BGMを停止します。
		/// </summary>
		public void Stop() {
			// Mutes rather than halting, so the track keeps running silently until Play.
			audio.Volume = -10000;
		}
		
		private void Loop(object sender, EventArgs e) {
			// Rewinds to the start when the track ends.
			audio.CurrentPosition = 0;
		}
		private void End(object sender, EventArgs e) {
			audio.Stop();
		}
	}
}
