// Stand-in for Managed DirectX 1.x Direct3D, a Windows-only renderer: only what Kioku calls.
// Textures are System.Drawing images; sprites are painted onto a back buffer that Present shows in the window.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D {
	/// <summary>
	/// Sprite.Draw works only between Begin, which opens a Graphics on the Device's back buffer,
	/// and End, which disposes it; Present copies that buffer to the control, then sleeps until the
	/// next 16 ms step (1000/60 in integers), restarting the schedule when it is behind.
	/// </summary>
	public enum Format { A8R8G8B8 = 21, X8R8G8B8 = 22 }
	public enum Pool { Managed = 1 }
	public enum Filter { None = 1 }

	/// <summary>描画先のウィンドウとバックバッファ。</summary>
	public class Device : IDisposable {
		internal Bitmap backbuffer;
		private Control control;
		private System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		private long nextframe;

		public Device(Control control) {
			this.control = control;
			backbuffer = new Bitmap(control.ClientSize.Width, control.ClientSize.Height, PixelFormat.Format32bppArgb);
		}

		public void Clear(Color color) {
			using (Graphics g = Graphics.FromImage(backbuffer)) g.Clear(color);
		}

		/// <summary>バックバッファをウィンドウに表示し、次の1/60秒まで待ちます。</summary>
		public void Present() {
			using (Graphics g = control.CreateGraphics()) g.DrawImageUnscaled(backbuffer, 0, 0);
			nextframe += 1000 / 60;
			long wait = nextframe - clock.ElapsedMilliseconds;
			if (wait > 0) Thread.Sleep((int)wait);
			else nextframe = clock.ElapsedMilliseconds;
		}

		public void Dispose() {
			backbuffer.Dispose();
		}
	}

	public class SurfaceDescription {
		public int Width;
		public int Height;
	}

	public class Texture : IDisposable {
		internal Bitmap image;

		internal Texture(Bitmap image) {
			this.image = image;
		}

		public SurfaceDescription GetLevelDescription(int level) {
			return new SurfaceDescription { Width = image.Width, Height = image.Height };
		}

		public void Dispose() {
			image.Dispose();
		}
	}

	public class TextureLoader {
		/// <summary>画像を読み込みます。幅・高さが0なら画像自身の大きさです。</summary>
		public static Texture FromStream(Device device, Stream stream, int width, int height, int mipLevels,
			int usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey) {
			// The mip, usage, pool, filter and colorKey arguments are ignored here, whereas D3DX
			// turns texels that match a nonzero colorKey into transparent black.
			using (Bitmap source = Decode(stream)) {
				if (width == 0) width = source.Width;
				if (height == 0) height = source.Height;
				Bitmap image = new Bitmap(width, height, PixelFormat.Format32bppArgb);
				using (Graphics g = Graphics.FromImage(image)) {
					// 透過なしのフォーマットなら、透明な所は黒になる
					if (format != Format.A8R8G8B8) g.Clear(Color.Black);
					g.InterpolationMode = InterpolationMode.NearestNeighbor;
					g.DrawImage(source, new Rectangle(0, 0, width, height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel);
				}
				return new Texture(image);
			}
		}

		/// <summary>画像を読み込みます。32ビットのBMPは、D3DXと同じく4バイト目をアルファとして読みます。</summary>
		private static Bitmap Decode(Stream stream) {
			MemoryStream ms = new MemoryStream();
			stream.CopyTo(ms);
			ms.Position = 0;
			byte[] data = ms.ToArray();
			if (data.Length < 54 || data[0] != 'B' || data[1] != 'M' || BitConverter.ToInt16(data, 28) != 32) return new Bitmap(ms);
			int offset = BitConverter.ToInt32(data, 10);
			int width = BitConverter.ToInt32(data, 18);
			int height = BitConverter.ToInt32(data, 22);
			Bitmap bitmap = new Bitmap(width, Math.Abs(height), PixelFormat.Format32bppArgb);
			BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, Math.Abs(height)), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			for (int row = 0; row < Math.Abs(height); row++) {
				// 高さが正なら下の行から並んでいる
				int source = offset + (height > 0 ? height - 1 - row : row) * width * 4;
				Marshal.Copy(data, source, bits.Scan0 + row * bits.Stride, width * 4);
			}
			bitmap.UnlockBits(bits);
			return bitmap;
		}
	}

	/// <summary>テクスチャをバックバッファに描くスプライト。</summary>
	public class Sprite {
		private Device device;
		private Graphics graphics;

		public Sprite(Device device) {
			this.device = device;
		}

		public void Begin() {
			graphics = Graphics.FromImage(device.backbuffer);
			graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
			graphics.PixelOffsetMode = PixelOffsetMode.Half;
		}

		/// <summary>
		/// Rotation and rotationCenter are ignored in this stub, unlike Direct3D's Sprite, which
		/// rotates the drawn image.
		/// </summary>
		public void Draw(Texture texture, Rectangle source, Vector2 scaling, Vector2 rotationCenter,
			float rotation, Vector2 translation, Color color) {
			using (ImageAttributes attributes = new ImageAttributes()) {
				attributes.SetColorMatrix(new ColorMatrix(new float[][] {
					new float[] { color.R / 255f, 0, 0, 0, 0 },
					new float[] { 0, color.G / 255f, 0, 0, 0 },
					new float[] { 0, 0, color.B / 255f, 0, 0 },
					new float[] { 0, 0, 0, color.A / 255f, 0 },
					new float[] { 0, 0, 0, 0, 1 } }));
				Rectangle destination = new Rectangle((int)translation.X, (int)translation.Y,
					(int)(source.Width * scaling.X), (int)(source.Height * scaling.Y));
				// GDI+は画像の縁を外側と混ぜるので、テクセルの中心より外は読まない
				float insetx = Math.Min(0.5f, source.Width / 2f - 0.01f);
				float insety = Math.Min(0.5f, source.Height / 2f - 0.01f);
				graphics.DrawImage(texture.image, destination, source.X + insetx, source.Y + insety,
					source.Width - 2 * insetx, source.Height - 2 * insety, GraphicsUnit.Pixel, attributes);
			}
		}

		public void End() {
			graphics.Dispose();
		}
	}
}
