/*
 * Builds Direct3D textures from three sources: rendered text, a single colour, or an encoded image
 * stream. The text and colour paths draw into a GDI+ bitmap, save it as BMP into a memory stream,
 * rewind it and hand it to TextureLoader, so each source ends in the same loader call. All three
 * return null instead of a texture while Window.Available is false. Textures go to the managed
 * pool with one mip level and no filtering.
 */
using System;

using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.DirectX.Direct3D;

namespace Kioku {
	/// <summary>
	/// 画像のインスタンス作成を処理するクラスです。
	/// </summary>
	class CreateTexture {
		/// <summary>
		/// 文字画像のインスタンスを作成します。
		/// </summary>
		/// <param name="font">フォント。</param>
		/// <param name="str">文字列。</param>
		/// <param name="size">画像の大きさ。</param>
		/// <param name="region">文字の表示領域。</param>
		/// <param name="format">画像のフォーマット。</param>
		/// <param name="stringalignment">文字の配置。</param>
		/// <returns>画像のインスタンス。</returns>
		public static Texture FromString(Font font, string str, Size size,
			Size region, Format format, StringAlignment stringalignment) {
			
			// 初期化済みなら
			if (Window.Available) {
				Size imagesize;
				
				// 文字画像の大きさを作成
				if (size != Size.Empty) imagesize = size;
				else {
					SizeF sizef;
					// With no size given, the text is measured against a screen graphics context
					// rather than the bitmap, which does not exist yet.
					using (Graphics gr1 = Graphics.FromHwnd(IntPtr.Zero)) {
						sizef = gr1.MeasureString(str, font);
					}
					
					// Each side doubles from 1 until it reaches the truncated measurement; a 300.7
					// by 40.2 measurement becomes 300 by 40 and yields a 512 by 64 image.
					imagesize = new Size(1, 1);
					while (imagesize.Width < (int)sizef.Width)   imagesize.Width *= 2;
					while (imagesize.Height < (int)sizef.Height) imagesize.Height *= 2;
				}
				
				// 文字の表示領域を作成
				Size regionsize;
				// Without a region the text is laid out across the whole image; Picture passes a
				// smaller region to keep the text off part of the image.
				if (region != Size.Empty) regionsize = region;
				else regionsize = imagesize;

				// 文字画像を作成
				using (MemoryStream ms = new MemoryStream()) {
					using (Bitmap bitmap = new Bitmap(imagesize.Width, imagesize.Height, PixelFormat.Format32bppArgb)) {
						using (StringFormat stringformat = new StringFormat()) {
							stringformat.Alignment = stringalignment;
							// The same alignment is used for both axes, so Center centres the text
							// both horizontally and vertically.
							stringformat.LineAlignment = stringalignment;
							using (Graphics gr2 = Graphics.FromImage(bitmap)) {
								// White text lets Picture.Draw tint it to any colour through its
								// colour argument.
								gr2.DrawString(str, font, Brushes.White,
									new Rectangle(0, 0, regionsize.Width, regionsize.Height),
									stringformat);
							}
						}
						bitmap.Save(ms, ImageFormat.Bmp);
					}
					// The stream is rewound because saving left its position at the end, where the
					// loader would read nothing.
					ms.Seek(0, SeekOrigin.Begin);
					
					// テクスチャを作成
					Texture texture = TextureLoader.FromStream(
						DirectX.Device, ms,
						imagesize.Width, imagesize.Height, 1,
						0, format,
						Pool.Managed, Filter.None, Filter.None, 0);
					return texture;
				}
			}
			else return null;
		}
		/// <summary>
		/// 文字画像のインスタンスを作成します。
		/// </summary>
		/// <param name="font">フォント。</param>
		/// <param name="str">文字列。</param>
		/// <param name="size">画像の大きさ。</param>
		/// <param name="format">画像のフォーマット。</param>
		/// <param name="sa">文字の配置。</param>
		/// <returns>画像のインスタンス。</returns>
		public static Texture FromString(Font font, string str, Size size, Format format, StringAlignment sa) {
			// Region left empty, so the text fills the whole image.
			return FromString(font, str, size, Size.Empty, format, sa);
		}
		/// <summary>
		/// 文字画像のインスタンスを作成します。
		/// </summary>
		/// <param name="font">フォント。</param>
		/// <param name="format">画像のフォーマット。</param>
		/// <param name="str">文字列。</param>
		/// <returns>画像のインスタンス。</returns>
		public static Texture FromString(Font font, Format format, string str) {
			// Size and region are both empty, so the image size comes from measuring the string,
			// with centred text.
			return FromString(font, str, Size.Empty, Size.Empty, format, StringAlignment.Center);
		}
		
		/// <summary>
		/// 単色画像のインスタンスを作成します。
		/// </summary>
		/// <param name="color">色。</param>
		/// <returns>画像のインスタンス。</returns>
		public static Texture FromColor(Color color) {
			// 初期化済みなら
			if (Window.Available) {
				
				using (MemoryStream ms = new MemoryStream()) {
					// A 1 by 1 bitmap is enough, since Picture scales the texture to its width and
					// height when drawing.
					using (Bitmap bitmap = new Bitmap(1, 1, PixelFormat.Format32bppArgb)) {
						using (Graphics gr = Graphics.FromImage(bitmap)) {
							gr.Clear(color);
						}
						bitmap.Save(ms, ImageFormat.Bmp);
					}
					ms.Seek(0, SeekOrigin.Begin);
					
					Texture texture = TextureLoader.FromStream(
						DirectX.Device, ms,
						1, 1, 1,
						0, DirectX.OpaqueFormat,
						Pool.Managed, Filter.None, Filter.None, 0);
					return texture;
				}
			}
			else return null;
		}
		
		/// <summary>
		/// 画像のインスタンスを作成します。
		/// </summary>
		/// <param name="format">画像のフォーマット。</param>
		/// <param name="stream">ファイルストリーム。</param>
		/// <returns>画像のインスタンス。</returns>
		public static Texture FromStream(Format format, Stream stream) {
			// 初期化済みなら
			if (Window.Available) {

				// Zero width and height make the loader take the dimensions from the image data.
				Texture texture = TextureLoader.FromStream(
					DirectX.Device, stream,
					0, 0, 1,
					0,
					format, Pool.Managed, Filter.None, Filter.None, 0);
				// The stream is closed here only when a texture was made; on the null path it is
				// left open.
				stream.Close();
				return texture;
			}
			return null;
		}
	}
}
