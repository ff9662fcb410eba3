// Stand-in for Managed DirectX 1.x DirectSound, a Windows-only sound device: only what Kioku calls. It is silent.
using System;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectSound {
	public enum CooperativeLevel { Priority = 2 }
	public enum BufferPlayFlags { Default = 0, Looping = 1 }

	public class Device {
		public void SetCooperativeLevel(Control owner, CooperativeLevel level) {
		}
	}

	/// <summary>波形データを保持するだけの、音の出ないバッファ。</summary>
	public class SecondaryBuffer : IDisposable {
		private byte[] data;
		private int position;

		public SecondaryBuffer(Stream stream, Device device) {
			using (MemoryStream ms = new MemoryStream()) {
				stream.CopyTo(ms);
				data = ms.ToArray();
			}
		}

		public void SetCurrentPosition(int position) {
			this.position = position;
		}

		/// <summary>
		/// Ignores both arguments and plays nothing, unlike DirectSound.
		/// </summary>
		public void Play(int priority, BufferPlayFlags flags) {
		}

		public void Stop() {
		}

		public void Dispose() {
			data = null;
		}
	}
}
