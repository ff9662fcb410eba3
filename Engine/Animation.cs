/*
 * Plays a list of pictures once, as a timed frame sequence. Reset loads one picture per name, Play
 * starts the clock, and each Draw call picks the frame from the elapsed time and copies the shared
 * placement fields onto it. After the last frame the animation returns to Normal and draws nothing
 * until Play is called again.
 */
using System;

namespace Kioku {

	internal class Animation : IDisposable {

		public float width = 1;
		public float height = 0;
		public float x = .5f;
		public float y = .5f;
		public Microsoft.DirectX.Direct3D.Format pictureformat = DirectX.OpaqueFormat;

		private Picture[] pictures;
		private int period;
		private State state = State.Normal;
		private Stopwatch stopwatch = new Stopwatch();
		private int number;

		/// <summary>
		/// Set pictureformat before calling, because each picture takes it before loading its file.
		/// </summary>
		public void Reset( params string[] names ) {
			this.pictures = new Picture[names.GetLength( 0 )];
			for ( int i = 0 ; i < this.pictures.GetLength( 0 ) ; i++ ) {
				this.pictures[i] = new Picture();
				this.pictures[i].pictureformat = this.pictureformat;
				this.pictures[i].Reset( names[i] );
			}
		}

		public void Draw() {
			try {
				if ( this.state == State.Playing ) {
					this.stopwatch.Split();
					// Each frame lasts period divided by the frame count, using integer division.
					// For example, with period 250 and 8 pictures, each frame lasts 31 ms, so 100
					// ms shows frame 3.
					this.number = this.stopwatch.Milliseconds / (this.period / this.pictures.GetLength( 0 ));

					// With the same numbers, 248 ms gives frame 8, so the sequence ends.
					if ( this.number >= this.pictures.GetLength( 0 ) ) {
						this.state = State.Normal;
						return;
					}

					this.pictures[this.number].x = this.x;
					this.pictures[this.number].y = this.y;
					this.pictures[this.number].width = this.width;
					this.pictures[this.number].height = this.height;
					this.pictures[this.number].pictureformat = this.pictureformat;
					this.pictures[this.number].Draw();
				}
			} catch ( Exception e ) {
				Logger.Log( e.ToString() );
				System.Windows.Forms.MessageBox.Show( this.number.ToString() );
			}
		}

		public void Play( int period) {
			this.state = State.Playing;
			this.period = period;
			this.number = 0;
			this.stopwatch.Reset();
		}

		/// <summary>
		/// Reset must have run first, because pictures stays null until then.
		/// </summary>
		public virtual void Dispose() {
			foreach ( Picture picture in this.pictures ) {
				picture.Dispose();
			}
		}

		private enum State {
			Playing,
			Normal
		};
	}
}
