/*
 * Holds one texture with a normalized position, size, colour tint and alpha, and draws it centred
 * on that position through the shared sprite. Reset picks the texture from a named resource, a
 * Color name or rendered text, and resizes the source rectangle to match. FadeIn, FadeOut and Move
 * only record a start time, a period and targets. Draw advances them from the elapsed time on each
 * call, so they progress only while Draw is called every frame. Contains rebuilds the same scaled
 * rectangle as Draw to hit-test a point.
 */
using System;

using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Kioku {
	/// <summary>
	/// 画像を処理するクラスです。
	/// </summary>
	class Picture : IDisposable {
		/// <summary>
		/// X座標
		/// </summary>
		public float x;
		/// <summary>
		/// Y座標
		/// </summary>
		public float y;
		/// <summary>
		/// 幅
		/// </summary>
		public float width;
		/// <summary>
		/// 高さ
		/// </summary>
		public float height;
		/// <summary>
		/// 透明度（0-255）
		/// </summary>
		public int alpha;
		/// <summary>
		/// 赤（0-255）
		/// </summary>
		public int red;
		/// <summary>
		/// 緑（0-255）
		/// </summary>
		public int green;
		/// <summary>
		/// 青（0-255）
		/// </summary>
		public int blue;
		/// <summary>
		/// 画像フォーマット。
		/// </summary>
		public Format pictureformat;
		/// <summary>
		/// 文字画像時のフォント。
		/// </summary>
		public Font font;
		/// <summary>
		/// 文字画像時の大きさ。
		/// </summary>
		public Size stringsize;
		/// <summary>
		/// 文字画像時の表示領域
		/// </summary>
		public Size stringregion;
		/// <summary>
		/// 文字画像時の文字の配置。
		/// </summary>
		public StringAlignment stringalignment;
		
		/// <summary>
		/// Source rectangle equal to the texture size; Reset sets it, and Draw and Contains use it
		/// for scaling.
		/// </summary>
		private Texture texture;
		private Rectangle rectangle;
		/// <summary>
		/// Measures the time since the last FadeIn or FadeOut call; Draw reads it.
		/// </summary>
		private Stopwatch fadestopwatch;
		private Stopwatch movestopwatch;
		private uint fadeperiod;
		private uint moveperiod;
		private FadeState fadestate;
		private MoveState movestate;
		private enum FadeState : int {
			/// <summary>
			/// 通常表示。
			/// </summary>
			Normal = 0,
			/// <summary>
			/// フェードイン表示。
			/// </summary>
			FadeIn,
			/// <summary>
			/// フェードアウト表示。
			/// </summary>
			FadeOut
		}
		private enum MoveState : int {
			/// <summary>
			/// 停止。
			/// </summary>
			Normal = 0,
			/// <summary>
			/// 移動中。
			/// </summary>
			Moving
		}
		/// <summary>
		/// Alpha reached at the end of a fade-in, or the starting alpha of a fade-out.
		/// </summary>
		private int alpha0;
		/// <summary>
		/// Start of a Move, captured from the current position.
		/// </summary>
		private float x0;
		private float y0;
		/// <summary>
		/// Target of a Move, snapped to once its period has passed.
		/// </summary>
		private float x1;
		private float y1;
		private static System.Collections.ArrayList arraylist;
		
		/// <summary>
		/// 中央に表示される、色付けなしの画像を作成します。
		/// </summary>
		public Picture() {
			// Centred, with full width and height 0, so Draw derives the height from the texture's
			// aspect.
			x = y = 0.5f;
			width = 1;
			// The colour fields feed Color.FromArgb in Draw, which throws for values outside
			// 0-255.
			alpha = red = green = blue = 255;
			pictureformat = DirectX.OpaqueFormat;
			font = Window.NormalFont;
			fadestopwatch = new Stopwatch();
			movestopwatch = new Stopwatch();
		}
		
		/// <summary>
		/// 画像を描画します。
		/// </summary>
		public void Draw() {
			if (texture != null) {
				// フェードインアウト
				switch (fadestate) {
					case FadeState.FadeIn:
						
						// With alpha0 255, period 200 and 50 ms elapsed, alpha is 255*50/200 = 63.
						// Past the period, alpha holds alpha0 and the state returns to Normal.
						fadestopwatch.Split();
						alpha = (int)((double)alpha0*fadestopwatch.Milliseconds/fadeperiod);
						if (alpha > alpha0) alpha = alpha0;
						if (fadestopwatch.Milliseconds > fadeperiod) fadestate = FadeState.Normal;
						
						break;
					case FadeState.FadeOut:
						
						fadestopwatch.Split();
						// With 150 of 200 ms elapsed, alpha is 255*50/200 = 63. Values below zero
						// are clamped, so the state returns to Normal with alpha 0.
						alpha = (int)((double)alpha0*(fadeperiod-fadestopwatch.Milliseconds)/fadeperiod);
						if (alpha < 0) alpha = 0;
						if (fadestopwatch.Milliseconds > fadeperiod) fadestate = FadeState.Normal;
						
						break;
				}
				
				// キーを適用して移動
				switch (movestate) {
					case MoveState.Moving:
						
						movestopwatch.Split();
						// Linear interpolation: moving x from 0.2 to 0.6 over 400 ms gives 0.3
						// after 100 ms; the final frame snaps to the exact target.
						x = x0+(x1-x0)*movestopwatch.Milliseconds/moveperiod;
						y = y0+(y1-y0)*movestopwatch.Milliseconds/moveperiod;
						if (movestopwatch.Milliseconds > moveperiod) {
							x = x1;
							y = y1;
							movestate = MoveState.Normal;
						}
						
						break;
				}
				
				// 透明でなかったら
				if (alpha != 0) {
					
					// 拡大率をセット
					if (width != 0) scaling.X = Window.RealX(width)/rectangle.Width;
					if (height != 0) scaling.Y = Window.RealY(height)/rectangle.Height;
					// A side of 0 copies the other side's scale, keeping the aspect; a 256 by 64
					// texture whose width maps to 128 pixels gets scale 0.5 and is drawn 128 by
					// 32.
					if (width == 0) scaling.X = scaling.Y;
					if (height == 0) scaling.Y = scaling.X;
					
					// 移動量を設定
					translation.X = Window.RealX(x)-rectangle.Width*scaling.X/2;
					// Subtracting half the scaled size centres the image on (x, y) rather than
					// placing its corner there.
					translation.Y = Window.RealY(y)-rectangle.Height*scaling.Y/2;
					
					// 描画
					DirectX.Sprite.Draw(texture, rectangle,
						scaling, Vector2.Empty, 0, translation,
						Color.FromArgb(alpha, red, green, blue));
				}
			}
		}
		
		/// <summary>
		/// 画像を移動させます。
		/// </summary>
		/// <param name="x">移動先X座標。</param>
		/// <param name="y">移動先Y座標。</param>
		/// <param name="period">移動にかける時間。</param>
		public void Move(float x, float y, uint period) {
			// Starts from the current position, so a Move issued during another move continues
			// from wherever the picture is.
			x0 = this.x;
			y0 = this.y;
			x1 = x;
			y1 = y;
			moveperiod = period;
			movestopwatch.Reset();
			movestate = MoveState.Moving;
		}
		
		/// <summary>
		/// Scratch values shared by every Picture and recomputed before each use in Draw and
		/// Contains.
		/// </summary>
		private static Vector2 scaling;
		private static Vector2 translation;
		static Picture() {
			arraylist = new System.Collections.ArrayList();
		}
		
		/// <summary>
		/// 画像をフェードインさせます。
		/// </summary>
		/// <param name="period">フェードにかける時間。</param>
		public void FadeIn(uint period) {
			fadestopwatch.Reset();
			fadestate = FadeState.FadeIn;
			fadeperiod = period;
			// Always fades to full opacity; the two-argument overload sets another target.
			alpha0 = 255;
		}
		/// <summary>
		/// 画像をフェードインさせます。
		/// </summary>
		/// <param name="period">フェードにかける時間。</param>
		/// <param name="alpha">透明度（0-255）。</param>
		public void FadeIn(uint period, int alpha) {
			fadestopwatch.Reset();
			fadestate = FadeState.FadeIn;
			fadeperiod = period;
			alpha0 = alpha;
		}
		/// <summary>
		/// 画像をフェードアウトさせます。
		/// </summary>
		/// <param name="period">フェードにかける時間。</param>
		public void FadeOut(uint period) {
			fadestopwatch.Reset();
			fadestate = FadeState.FadeOut;
			fadeperiod = period;
			// Fades out from full opacity, whatever the current alpha.
			alpha0 = 255;
		}
		/// <summary>
		/// 画像をフェードさせます。
		/// </summary>
		/// <param name="period">フェードにかける時間。</param>
		/// <param name="alpha">透明度（0-255）。</param>
		public void FadeOut(uint period, int alpha) {
			fadestopwatch.Reset();
			fadestate = FadeState.FadeOut;
			fadeperiod = period;
			alpha0 = alpha;
		}

		/// <summary>
		/// 画像を表示します。
		/// </summary>
		public void Show() {
			// Sets alpha directly; a fade still running in Draw overwrites it on the next frame.
			alpha = 255;
		}

		/// <summary>
		/// 画像を非表示にします。
		/// </summary>
		public void Hide() {
			alpha = 0;
		}
		
		/// <summary>
		/// 画像をセットし直します。
		/// </summary>
		/// <param name="name">描画する名称。</param>
		public void Reset(string name) {
			// 画像を削除
			if (texture != null) {
				// The old texture is released before the new one is created.
				texture.Dispose();
				texture = null;
			}
			
			// StreamManagerに名前のリソースがあれば取りだし
			try {
				// Any exception from the lookup or the texture load sends name on to the colour
				// and text fallbacks.
				using (System.IO.Stream s = StreamManager.Get(name)) {
					texture = CreateTexture.FromStream(pictureformat, s);
				}
			}
			catch {
				
				// 色名なら画像を作成
				foreach (PropertyInfo pi in typeof(Color).GetProperties(BindingFlags.Static|BindingFlags.Public)) {
					// Matches a named Color by its ToString form; the name "Red" matches Color.Red
					// and gives a 1 by 1 red texture.
					if (((Color)pi.GetValue(null, null)).ToString() == "Color [" + name + "]") {
						texture = CreateTexture.FromColor((Color)pi.GetValue(null, null));
						break;
					}
				}
				
				// 文字画像
				if (texture == null) {
					// stringsize and stringregion must be set before Reset; the region is used
					// only when stringsize.Width is nonzero.
					if (stringsize.Width != 0) {
						// 文字の表示領域も指定されていたら
						if (stringregion.Width != 0) {
							texture = CreateTexture.FromString(font, name, stringsize, stringregion, pictureformat, stringalignment);
						}
						// 文字の表示領域が指定されていなかったら
						else {
							texture = CreateTexture.FromString(font, name, stringsize, pictureformat, stringalignment);
						}
					}
					// 文字サイズが指定されていなかったら
					else {
						texture = CreateTexture.FromString(font, pictureformat, name);
					}
				}
			}
			
			// 初期化済みなら
			if (Window.Available) {
				// 矩形を画像の大きさにセットし直し
				rectangle.Width = texture.GetLevelDescription(0).Width;
				// Skipped while the window is unavailable, because the texture is then null.
				rectangle.Height = texture.GetLevelDescription(0).Height;
			}
		}
		
		/// <summary>
		/// 点が画像内にあればtrueを返します。
		/// </summary>
		/// <param name="pointf">点。</param>
		/// <param name="zoom">拡大率。</param>
		/// <returns>画像内にあればtrue。</returns>
		public bool Contains(PointF pointf, float zoom) {
			// Only reports a missing texture, then goes on computing with the current rectangle.
			if (texture == null) MessageBox.Show("未ResetのPictureが有ります。");
			
			// 拡大率をセット
			if (width != 0) scaling.X = Window.RealX(width)/rectangle.Width;
			if (height != 0) scaling.Y = Window.RealY(height)/rectangle.Height;
			if (width == 0) scaling.X = scaling.Y;
			if (height == 0) scaling.Y = scaling.X;

			// 拡大した矩形をセット
			rectanglef.Width = scaling.X*rectangle.Width*zoom;
			// zoom scales the hit box about the same centre; 1.2 makes it 20% wider and taller.
			rectanglef.Height = scaling.Y*rectangle.Height*zoom;
			rectanglef.X = Window.RealX(x)-rectanglef.Width/2;
			rectanglef.Y = Window.RealY(y)-rectanglef.Height/2;
			
			// ピクセル単位の座標に変換
			Picture.pointf.X = Window.RealX(pointf.X);
			// The point is converted with the same RealX and RealY as the rectangle, so both are
			// compared in pixels.
			Picture.pointf.Y = Window.RealY(pointf.Y);

			// 点が矩形内にあるか判定
			return rectanglef.Contains(Picture.pointf);
		}
		/// <summary>
		/// 点が画像内にあればtrueを返します。
		/// </summary>
		/// <param name="pointf">点。</param>
		/// <returns>画像内にあればtrue。</returns>
		public bool Contains(PointF pointf) {
			if (texture == null) MessageBox.Show("未ResetのPictureが有ります。");
			
			// 拡大率をセット
			if (width != 0) scaling.X = Window.RealX(width)/rectangle.Width;
			if (height != 0) scaling.Y = Window.RealY(height)/rectangle.Height;
			if (width == 0) scaling.X = scaling.Y;
			if (height == 0) scaling.Y = scaling.X;

			// 拡大した矩形をセット
			rectanglef.Width = scaling.X*rectangle.Width;
			rectanglef.Height = scaling.Y*rectangle.Height;
			rectanglef.X = Window.RealX(x)-rectanglef.Width/2;
			rectanglef.Y = Window.RealY(y)-rectanglef.Height/2;
			
			// ピクセル単位の座標に変換
			Picture.pointf.X = Window.RealX(pointf.X);
			Picture.pointf.Y = Window.RealY(pointf.Y);

			// 点が矩形内にあるか判定
			return rectanglef.Contains(Picture.pointf);
		}
		
		/// <summary>
		/// Scratch fields shared by all instances and used only by Contains.
		/// </summary>
		private static PointF pointf;
		static RectangleF rectanglef;
		
		/// <summary>
		/// Pictureを解体します。
		/// </summary>
		public virtual void Dispose() {
			// After Dispose, Draw draws nothing until Reset loads a new texture.
			if (this.texture != null) {
				this.texture.Dispose();
				this.texture = null;
			}
		}
	}
}
