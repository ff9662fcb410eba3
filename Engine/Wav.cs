/*
 * Plays sound effects through DirectSound, with one Device shared by all instances and one
 * secondary buffer per sound.
 */
using System;

using System.IO;
using Microsoft.DirectX.DirectSound;

namespace Kioku {
	/// <summary>
	/// 効果音を処理するクラスです。
	/// </summary>
	class Wav : IDisposable {
		
		private SecondaryBuffer secondarybuffer;

		static Wav() {
			device = new Device();
			// The cooperative level is set only if the window is available when the class is first
			// used.
			if (Window.Available) device.SetCooperativeLevel(Window.Form, CooperativeLevel.Priority);
		}

		/// <summary>
		/// 効果音ファイルを作成します。
		/// </summary>
		/// <param name="stream">ファイルストリーム。</param>
		public Wav(Stream stream) {
			// The stream is disposed once the buffer has been filled from it, so callers must not
			// reuse it.
			using (stream) {
				secondarybuffer = new SecondaryBuffer(stream, device);
			}
		}
		
		/// <summary>
		/// 効果音ファイルを解体します。
		/// </summary>
		public virtual void Dispose() {
			secondarybuffer.Dispose();
		}

		/// <summary>
		/// 効果音を再生します。
		/// </summary>
		public void Play() {
			// Rewinding first makes each call restart the sound from the beginning.
			secondarybuffer.SetCurrentPosition(0);
			secondarybuffer.Play(0, BufferPlayFlags.Default);
		}
		/// <summary>
		/// ループ効果音を再生します。
		/// </summary>
		public void PlayLoop() {
			secondarybuffer.SetCurrentPosition(0);
			secondarybuffer.Play(0, BufferPlayFlags.Looping);
		}
		/// <summary>
		/// ループ効果音を停止します。
		/// </summary>
		public void Stop() {
			// Stops without rewinding; the next Play or PlayLoop rewinds anyway.
			secondarybuffer.Stop();
		}

		private static Device device;
	}
}
