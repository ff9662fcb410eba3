/*
 * Runs a round in which sprites advance from depth 100 toward the player at 0, each moving by its
 * type's pattern, while the player swings a katana animation with a left click. A swing that lands
 * within its hit window on a sprite nearer than depth 50 sends that sprite back and takes 10 hp
 * from it. All round state is static and shared: the sprite list, overlay pictures, player hp and
 * the swing flag. Init must run once first, then Add or AddBoss fill the list, Show plays the
 * intro and sets player hp, and Run loops until win or loss, then empties the list.
 */
using System;
using System.Drawing;
using System.Collections;

namespace Kioku {

	internal class Ghost : IComparable {

		private string name;
		private float hp, ap;
		private float x, y;
		private float x0, y0;

		private Type type;
		private State state;
		private uint phase;
		private bool right;
		private bool boss;

		public enum Type {
			Straight,
			Avoid,
			JumpEasy,
			ZigZag,
			Jump,
			ZigZagAlwaysStealth,
			ZigZagJump,
			ZigZagHinotama,
			ZigZagStealth,
			ZigZagJumpStealth,
			Kaede_K,
			Ann_K,
			Moe_K,
			Sou_K,
			Shigeru_K,
			Yasu_K,
			Masaki_K,
		};

		private enum State {
			Going,
			SideStepping,
		};

		private Picture picture = new Picture();
		private Stopwatch stopwatch = new Stopwatch();
		/// <summary>
		/// The seed adds the current list size so sprites built in the same tick differ. This field
		/// initializer reads ghosts, so Init must have run before any Ghost is constructed.
		/// </summary>
		private System.Random random = new System.Random( Environment.TickCount + ghosts.Count );

		private static ArrayList ghosts;
		private static Picture target;
		private static Picture red;
		private static Picture red2;
		private static Picture black;
		private static Picture blue;
		private static float playerhp;
		private static Stopwatch stopwatch_static;

		private static Animation katana;
		private static bool shooting = false;

		private Ghost( string name, float hp, float ap, Type type, bool boss ) {
			picture.pictureformat = DirectX.TransparentFormat;
			picture.Reset( name );
			picture.width = 0;
			picture.Hide();

			this.name = name;
			this.hp = hp;
			this.ap = ap;
			this.type = type;
			this.boss = boss;

			Reset();
		}

		/// <summary>
		/// Sends the sprite back to depth 100 at a random x from 0.3 to 0.696 (Next gives 0 to 99,
		/// divided by 250). The screen mapping places far sprites high and small. At y 100,
		/// picture.y is 2500/30000 + 0.35 ≈ 0.43 and height is 529/15000 + 0.2 ≈ 0.24. At y 0 they
		/// grow to about 1.1 and 1.21.
		/// </summary>
		private void Reset() {
			this.x = this.random.Next( 0, 100 ) / 250f + 0.3f;
			this.y = 100;
			this.x0 = this.x;
			this.y0 = this.y;

			this.picture.x = this.x;
			this.picture.y = (50f + (100f - this.y)) * (50f + (100f - this.y)) / 30000f + 0.35f;
			this.picture.height = (23f + (100f - this.y)) * (23 + (100f - this.y)) / 15000f + 0.2f;

			this.phase = 0;

			this.Go();
			this.stopwatch.Reset();
		}

		/// <summary>
		/// Restarts advancing from the current depth, since Run computes y from y0 and the reset
		/// stopwatch.
		/// </summary>
		private void Go() {
			this.y0 = this.y;
			this.state = State.Going;
			this.stopwatch.Reset();
		}

		/// <summary>
		/// Setting y0 ten units nearer makes the sprite snap 10 depth units forward. It also lands
		/// at a new random x in the same range as Reset.
		/// </summary>
		private void ZigZagJump() {
			this.x = this.random.Next( 0, 100 ) / 250f + 0.3f;
			this.y0 = this.y - 10;
			this.state = State.Going;
			this.stopwatch.Reset();
		}

		private void Jump() {
			this.y0 = this.y - 10;
			this.state = State.Going;
			this.stopwatch.Reset();
		}

		/// <summary>
		/// Near either screen edge the direction is forced back toward the middle.
		/// </summary>
		private void SideStep() {
			this.x0 = this.x;
			this.y0 = this.y;
			this.state = State.SideStepping;
			this.right = this.random.Next( 0, 2 ) == 0;
			if ( this.x < .1f ) this.right = true;
			if ( this.x > .9f ) this.right = false;
			this.stopwatch.Reset();
		}

		/// <summary>
		/// Returns true when every sprite in the list, fireballs included, has been removed.
		/// Returns false when player hp reaches zero or the window loop ends another way.
		/// </summary>
		public static bool Run() {
			bool winflag = false;

			foreach ( Ghost ghost in ghosts ) {
				ghost.stopwatch.Reset();
			}

			using ( Wav katanasound = new Wav( StreamManager.Get( "syuinn.wav" ) ) )
			using ( Wav yurei = new Wav( StreamManager.Get( "zaku.wav" ) ) ) {

				while ( Window.While() ) {
					for ( int i = 0 ; i < ghosts.Count ; i++ ) {
						Ghost ghost = (Ghost)ghosts[i];

						ghost.stopwatch.Split();

						// The cursor overlay appears only while the mouse is over a sprite, with a
						// margin of 0.2. Its width scales with hp, so 300 hp gives width 1. It
						// turns grey while the sprite is beyond depth 50 and blue once it is close
						// enough to hit.
						if ( ghost.picture.Contains( Mouse.PointF, .2f ) ) {
							target.Show();
							target.x = Mouse.PointF.X;
							target.y = Mouse.PointF.Y;
							target.width = ghost.hp / 300;
							if ( ghost.y > 50f ) {
								target.red = 128;
								target.green = 128;
								target.blue = 128;
							}
							if ( ghost.y <= 50f ) {
								target.red = 0;
								target.green = 200;
								target.blue = 255;
							}
						}

						// A hit needs an active swing, the katana point inside the sprite, a swing
						// time between 200 and 300 ms, and depth under 50. A sprite with hp 999
						// plays the sound but is never pushed back or damaged. Fireballs start
						// with 10 hp, so one hit removes them in the cleanup pass below.
						if ( shooting && ghost.picture.Contains( new PointF( katana.x, katana.y ), .2f )
							&& stopwatch_static.Milliseconds >= 200 && stopwatch_static.Milliseconds < 300
							&& ghost.y < 50f
							) {
							yurei.Play();
							if ( ghost.hp != 999 ) {
								ghost.Reset();
								ghost.picture.FadeIn( 500 );
								ghost.hp -= 10;
							}
						}

						// Most behaviours act once their stopwatch passes 1000 ms. Go, SideStep
						// and the jumps reset it, so they act about once a second. Next(0, n) == 0
						// is a 1 in n chance, such as 1 in 6 for a fireball here. Straight has no
						// case and just keeps advancing.
						switch ( ghost.type ) {
							case Type.Kaede_K:
								if ( ghost.stopwatch.Milliseconds > 1000 ) {
									ghost.Go();
									if ( ghost.random.Next( 0, 6 ) == 0 ) AddHinotama( ghost.y, ghost.boss );
								}
								break;
							case Type.Ann_K:
								if ( ghost.state == State.Going && shooting ) {
									ghost.SideStep();
								}
								if ( ghost.stopwatch.Milliseconds > 1000 ) {
									ghost.Go();
									if ( ghost.random.Next( 0, 6 ) == 0 ) AddHinotama( ghost.y, ghost.boss );
								}
								break;
							case Type.Moe_K:
								if ( ghost.stopwatch.Milliseconds > 1000 ) {
									switch ( ghost.random.Next( 0, 2 ) ) {
										case 0: ghost.Go(); break;
										case 1: ghost.SideStep(); break;
									}
									if ( ghost.random.Next( 0, 4 ) == 0 ) AddHinotama( ghost.y, ghost.boss );
								}
								break;
							case Type.Sou_K:
								if ( ghost.stopwatch.Milliseconds > 1000 ) {
									ghost.Jump();
									if ( ghost.random.Next( 0, 4 ) == 0 ) AddHinotama( ghost.y, ghost.boss );
								}
								break;
							case Type.Shigeru_K:
								// Opacity falls as Distance2 between sprite and mouse grows. The
								// sprite becomes fully transparent once Distance2 × 50000 reaches
								// 255, that is at 0.0051 or more.
								ghost.picture.alpha = (int)Math.LimitF( 255f - Math.Distance2( ghost.picture.x, ghost.picture.y, Mouse.PointF.X, Mouse.PointF.Y ) * 50000f, 0, 255 );
								if ( ghost.stopwatch.Milliseconds > 1000 ) {
									// phase alternates advance and sidestep, so this type never
									// picks at random.
									switch ( ghost.phase ) {
										case 0:
											ghost.Go();
											ghost.phase = 1;
											break;
										case 1:
											ghost.SideStep();
											ghost.phase = 0;
											break;
									}
									if ( ghost.random.Next( 0, 10 ) == 0 ) {
										AddHinotama( ghost.y, ghost.boss );
										AddHinotama( ghost.y, ghost.boss );
										AddHinotama( ghost.y, ghost.boss );
										AddHinotama( ghost.y, ghost.boss );
										AddHinotama( ghost.y, ghost.boss );
									}
								}
								break;
							case Type.Yasu_K:
								if ( ghost.stopwatch.Milliseconds > 1000 ) {
									ghost.ZigZagJump();
									if ( ghost.random.Next( 0, 3 ) == 0 ) AddHinotamaZigZag( ghost.y, ghost.boss );
								}
								break;
							case Type.Masaki_K:
								ghost.picture.alpha = (int)Math.LimitF( 255f - Math.Distance2( ghost.picture.x, ghost.picture.y, Mouse.PointF.X, Mouse.PointF.Y ) * 50000f, 0, 255 );
								if ( ghost.stopwatch.Milliseconds > 1000 ) {
									switch ( ghost.random.Next( 0, 6 ) ) {
										case 0: AddHinotama( ghost.y, ghost.boss ); break;
										case 1: AddHinotamaZigZag( ghost.y, ghost.boss ); break;
									}
									switch ( ghost.random.Next( 0, 2 ) ) {
										case 0: ghost.Go(); break;
										case 1: ghost.SideStep(); break;
									}
								}
								break;
							case Type.ZigZag:
								if ( ghost.stopwatch.Milliseconds > 1000 ) {
									switch ( ghost.random.Next( 0, 2 ) ) {
										case 0: ghost.Go(); break;
										case 1: ghost.SideStep(); break;
									}
									if ( ghost.random.Next( 0, 10 ) == 0 ) AddHinotama( ghost.y, ghost.boss );
								}
								break;
							case Type.ZigZagHinotama:
								if ( ghost.stopwatch.Milliseconds > 1000 ) {
									switch ( ghost.random.Next( 0, 2 ) ) {
										case 0: ghost.Go(); break;
										case 1: ghost.SideStep(); break;
									}
								}
								break;

							case Type.ZigZagStealth:
								ghost.picture.alpha = (int)Math.LimitF( 255f - Math.Distance2( ghost.picture.x, ghost.picture.y, Mouse.PointF.X, Mouse.PointF.Y ) * 50000f, 0, 255 );
								if ( ghost.stopwatch.Milliseconds > 1000 ) {
									if ( ghost.random.Next( 0, 7 ) == 0 ) AddHinotama( ghost.y, ghost.boss );
									switch ( ghost.random.Next( 0, 2 ) ) {
										case 0: ghost.Go(); break;
										case 1: ghost.SideStep(); break;
									}
								}
								break;

							case Type.ZigZagAlwaysStealth:
								ghost.picture.alpha = (int)Math.LimitF( 255f - Math.Distance2( ghost.picture.x, ghost.picture.y, Mouse.PointF.X, Mouse.PointF.Y ) * 50000f, 0, 255 );
								if ( ghost.stopwatch.Milliseconds > 1000 ) {
									switch ( ghost.phase ) {
										case 0:
											ghost.Go();
											ghost.phase = 1;
											break;
										case 1:
											ghost.SideStep();
											ghost.phase = 0;
											break;
									}
									if ( ghost.random.Next( 0, 10 ) == 0 ) AddHinotama( ghost.y, ghost.boss );
								}
								break;

							case Type.ZigZagJump:
								if ( ghost.stopwatch.Milliseconds > 1000 ) {
									ghost.ZigZagJump();
									if ( ghost.random.Next( 0, 10 ) == 0 ) AddHinotama( ghost.y, ghost.boss );
								}
								break;
							case Type.ZigZagJumpStealth:
								ghost.picture.alpha = (int)Math.LimitF( 255f - Math.Distance2( ghost.picture.x, ghost.picture.y, Mouse.PointF.X, Mouse.PointF.Y ) * 50000f, 0, 255 );
								if ( ghost.stopwatch.Milliseconds > 1000 ) {
									ghost.ZigZagJump();
								}
								break;
							case Type.Jump:
								if ( ghost.stopwatch.Milliseconds > 1000 ) {
									ghost.Jump();
									if ( ghost.random.Next( 0, 10 ) == 0 ) AddHinotama( ghost.y, ghost.boss );
								}
								break;
							case Type.JumpEasy:
								if ( ghost.stopwatch.Milliseconds > 1000 ) {
									ghost.Jump();
								}
								break;
							// Avoid dodges when a swing starts while it is advancing, and resumes
							// after one second of sidestepping.
							case Type.Avoid:
								if ( ghost.state == State.Going && shooting ) {
									ghost.SideStep();
								}
								if (ghost.state == State.SideStepping && ghost.stopwatch.Milliseconds > 1000) {
									ghost.Go();
								}
								break;
						}

						// Going drops depth by 1 per 100 ms from y0, so an uninterrupted sprite
						// goes from 100 to 0 in 10 s. Sidestepping moves x by 0.1 per second.
						switch ( ghost.state ) {
							case State.Going:
								ghost.y = ghost.y0 - (ghost.stopwatch.Milliseconds / 100f);
								break;
							case State.SideStepping:
								if ( ghost.right ) {
									ghost.x = ghost.x0 + (ghost.stopwatch.Milliseconds / 10000f);
								} else {
									ghost.x = ghost.x0 - (ghost.stopwatch.Milliseconds / 10000f);
								}
								break;
						}
						// Reaching the player respawns the sprite far away, flashes the red
						// overlay, and costs the player its ap.
						if ( ghost.y < 0 ) {
							ghost.Reset();
							red.FadeOut( 500, 128 );
							playerhp -= ghost.ap;
						}

						ghost.picture.x = ghost.x;
						ghost.picture.y = (50f + (100f - ghost.y)) * (50f + (100f - ghost.y)) / 30000f + 0.35f;
						ghost.picture.height = (23f + (100f - ghost.y)) * (23f + (100f - ghost.y)) / 15000f + 0.2f;
					}

					// When no swing is active, the katana follows the mouse. A click starts the
					// 250 ms animation, and the swing flag then lasts 1000 ms, which limits the
					// player to one swing per second.
					if ( !shooting ) {
						katana.x = Mouse.PointF.X;
						katana.y = Mouse.PointF.Y;

						if ( Mouse.LeftClickTrigger ) {
							katanasound.Play();
							katana.Play( 250 );
							shooting = true;
							stopwatch_static.Reset();
						}
					} else {
						stopwatch_static.Split();
						if ( stopwatch_static.Milliseconds >= 1000 ) {
							shooting = false;
						}
					}

					for ( int i = 0 ; i < ghosts.Count ; i++ ) {
						if ( ((Ghost)ghosts[i]).hp <= 0 ) {
							((Ghost)ghosts[i]).picture.Dispose();
							// Stepping i back keeps the element that moves into slot i from being
							// skipped.
							ghosts.RemoveAt( i-- );
						}
					}

					if ( playerhp <= 25 ) {
						red2.alpha = 64;
					}
					if ( playerhp <= 0 ) {
						Window.Break();
					}

					// Fireballs are in the same list, so they must also be cleared to win.
					if ( ghosts.Count == 0 ) {
						winflag = true;
						Window.Break();
					}


					// CompareTo sorts by depth ascending, and Reverse then puts the farthest
					// first. Window_Components draws in list order, so nearer sprites cover
					// farther ones.
					ghosts.Sort();
					ghosts.Reverse();

					Window.Refresh();
				} // !WindowBreak

				if ( winflag ) {
					Wait.Run( 2000 );
					blue.FadeOut( 1000, 32 );
				} else {
					black.FadeIn( 5000 );
					Wait.Run( 5000 );
					black.Hide();
				}
			} // !using

			// The list is emptied here, so sprites must be added again before the next Run.
			blue.Hide();
			red2.Hide();

			foreach ( Ghost ghost in Ghost.ghosts ) {
				ghost.picture.Dispose();
			}
			Ghost.ghosts.Clear();

			return winflag;
		}

		/// <summary>
		/// The argument must be a Ghost, or the cast throws.
		/// </summary>
		public int CompareTo( object obj ) {
			return this.y.CompareTo( ((Ghost)obj).y );
		}

		/// <summary>
		/// Ghost stopwatches are reset after the fade-in so behaviour timing starts from zero.
		/// Player hp and the swing flag are also reset here, not in Run.
		/// </summary>
		public static void Show() {
			Wait.Run( 500 );

			using ( MP3 syakinnn = new MP3( "syaki-nn.mp3", false ) ) {
				syakinnn.Play();
				blue.FadeIn( 1000, 32 );
				foreach ( Ghost ghost in ghosts ) {
					ghost.picture.FadeIn( 1000 );
				}
				Wait.Run( 1500 );
			}

			foreach ( Ghost ghost in ghosts ) {
				ghost.stopwatch.Reset();
			}

			playerhp = 100;

			shooting = false;
		}

		/// <summary>
		/// Must run once before any Add or Run, since it creates the list, overlays and katana. It
		/// also hooks the per-frame draw handler.
		/// </summary>
		public static void Init() {
			black = new Picture();
			black.Reset( "Black" );
			black.Hide();
			blue = new Picture();
			blue.Reset( "Blue" );
			blue.Hide();

			stopwatch_static = new Stopwatch();

			Ghost.ghosts = new ArrayList();

			Ghost.target = new Picture();
			Ghost.target.pictureformat = DirectX.TransparentFormat;
			Ghost.target.Reset( "cursor2.png" );
			Ghost.target.Hide();
			Ghost.red = new Picture();
			Ghost.red.Reset( "Red" );
			Ghost.red.Hide();
			Ghost.red2 = new Picture();
			Ghost.red2.Reset( "Red" );
			Ghost.red2.Hide();

			katana = new Animation();
			katana.width = 0.5f;
			katana.height = 0.5f;
			katana.pictureformat = DirectX.TransparentFormat;
			katana.Reset( "katana00.png", "katana01.png", "katana02.png", "katana03.png", "katana04.png", "katana05.png", "katana06.png", "katana07.png" );

			Window.Components += new EventHandler( Window_Components );
		}

		public static void Add( string name, float hp, float ap, Type type ) {
			Ghost.ghosts.Add( new Ghost( name, hp, ap, type, false ) );
		}

		/// <summary>
		/// The boss flag only changes which fireballs this sprite spawns.
		/// </summary>
		public static void AddBoss( string name, float hp, float ap, Type type ) {
			Ghost.ghosts.Add( new Ghost( name, hp, ap, type, true ) );
		}

		/// <summary>
		/// The fireball starts one unit in front of its shooter's depth, and y0 is set too so
		/// advancing continues from there. Its x comes from the constructor's Reset, so it is
		/// random rather than the shooter's x. Boss fireballs cost 3 hp instead of 1.
		/// </summary>
		public static void AddHinotama( float y, bool boss ) {
			Ghost ghost;

			if ( boss ) {
				ghost = new Ghost( "hinotama_boss.png", 10, 3, Type.Straight, false );
			} else {
				ghost = new Ghost( "hinotama.png", 10, 1, Type.Straight, false );
			}
			ghosts.Add( ghost );
			ghost.y = y - 1;
			ghost.y0 = ghost.y;
			ghost.picture.Show();
		}

		public static void AddHinotamaZigZag( float y, bool boss ) {
			Ghost ghost;

			if ( boss ) {
				ghost = new Ghost( "hinotama_boss.png", 10, 3, Type.ZigZagHinotama, false );
			} else {
				ghost = new Ghost( "hinotama.png", 10, 1, Type.ZigZagHinotama, false );
			}
			ghosts.Add( ghost );
			ghost.y = y - 1;
			ghost.y0 = ghost.y;
			ghost.picture.Show();
		}

		/// <summary>
		/// Draw order sets layering: background, sprites from far to near, katana, then the cursor.
		/// The cursor is hidden right after drawing, so it shows only in frames where Run showed it
		/// again. The red flash, low-health tint and black fade are drawn last, on top.
		/// </summary>
		private static void Window_Components( object sender, EventArgs e ) {
			blue.Draw();
			foreach ( Ghost ghost in ghosts ) {
				ghost.picture.Draw();
			}
			katana.Draw();
			target.Draw();
			target.Hide();
			red.Draw();
			red2.Draw();
			black.Draw();
		}
	}
}
