// Stand-in for Managed DirectX 1.x AudioVideoPlayback, a Windows-only player: only what Kioku calls.
// It is silent: a clip that plays ends at once.
using System;
using System.IO;

namespace Microsoft.DirectX.AudioVideoPlayback {
	public class Audio : IDisposable {
		public Audio(string fileName) {
			if (!File.Exists(fileName)) throw new FileNotFoundException(fileName);
		}

		public event EventHandler Ending { add { } remove { } }
		public bool Playing { get { return false; } }
		public int Volume { get; set; }
		public double CurrentPosition { get; set; }

		public void Play() {
		}

		public void Stop() {
		}

		public void Dispose() {
		}
	}
}
