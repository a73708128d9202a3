/*
 * A mid-size enemy that starts hidden above the screen at y=540 and becomes visible when its
 * initial action runs. It then moves straight down 3 units per frame, with four breakable guns
 * turned to 270 degrees whose firing depends on difficulty. It has three collision boxes placed by
 * offsets: a wide hull and two thin side pieces. Its sprite shows frame 1 while flashFlag is set.
 * On destruction it counts a medal, adds ef to the score, explodes and throws splinters. It dies
 * without scoring after passing y=-60.
 */
namespace sample
{
	using System.Drawing;



	class MidEnemy1 : MidEnemyA
	{
		const int VELOCITY = 3;

		const int OUT_WIDTH = 50;
		const int OUT_HEIGHT = 60;

		Sprite graphic;
		EnemyBreakableGun[] guns;
		Splinter.Type[] spType = new Splinter.Type[] { Splinter.Type.LargeGreen, Splinter.Type.LargeGray, Splinter.Type.MiddleYellow, Splinter.Type.MiddleDarkGray, Splinter.Type.MiddleGreen, Splinter.Type.MiddleGray, Splinter.Type.Pipe };

		public MidEnemy1( int delay, int x )
			: base( 3, 300, delay, new SizeF( OUT_WIDTH, OUT_HEIGHT ) )
		{
			this.x = x;
			this.y = 480 + 60;
			graphic = new Sprite( x, y, 25, Sprite.MidEnemy1, 0 );
			graphic.Degree = -90f;
			graphic.Visible = false;
			initialAction = () =>
			{
				graphic.Visible = true;
			};

			// Offsets are from the enemy's centre. The two 6x41 boxes sit 43 units left and right
			// and 42.5 below it, beside the 100x50 hull.
			collisionOffsets[0] = new PointF( 0f, 4.5f );
			collisionOffsets[1] = new PointF( 43, -42.5f );
			collisionOffsets[2] = new PointF( -43, -42.5f );
			collisionSize =
				new SizeF[3] {
					new SizeF( 100f, 50f ),
					new SizeF( 6f, 41f ),
					new SizeF( 6f, 41f )
				};
			setCollision();

			guns = new EnemyBreakableGun[] {
				new EnemyBreakableGun( 299, 0, new PointF( -36f, -37f ),  EnBulletType.normal ),
				new EnemyBreakableGun( 299, 0, new PointF( -10f, -11f ),  EnBulletType.normal ),
				new EnemyBreakableGun( 299, 0, new PointF(  10f, -11f ),  EnBulletType.normal ),
				new EnemyBreakableGun( 299, 0, new PointF(  36f, -37f ),  EnBulletType.normal ),
			};

			spType = new Splinter.Type[] { Splinter.Type.LargeGreen, Splinter.Type.MiddleBrown, Splinter.Type.MiddleGreen, Splinter.Type.MiddleGray, Splinter.Type.MiddleDarkGray, Splinter.Type.Pipe };

			armor = 24.0f;
			ef = 6000;

			SetParams();

			action = Action1;
			onDraw = updateGraphic;
		}

		void SetParams()
		{
			foreach( EnemyBreakableGun gun in guns ) {
				gun.RotateTo( 0, new Angle( 270 ), 180f );
			}

			// Normal sets no firing at all. Hard arms all four guns, the inner pair with a first
			// argument of 15 and the outer pair with 40. Easy arms only the outer pair.
			switch( GameVariables.Level ) {
				case GameLevel.Hard:
					guns[1].FireRepeatedly( 15, 2, 10 );
					guns[2].FireRepeatedly( 15, 2, 10 );
					guns[0].FireRepeatedly( 40, 2, 10 );
					guns[3].FireRepeatedly( 40, 2, 10 );
					break;
				case GameLevel.Normal:
					break;
				case GameLevel.Easy:
					guns[0].FireRepeatedly( 10, 3, 10 );
					guns[3].FireRepeatedly( 10, 3, 10 );
					break;
				default:
					break;
			}
		}

		void Action1()
		{
			y -= VELOCITY;
			updateCollisionPosition( 0 );
			foreach( EnemyBreakableGun gun in guns ) {
				gun.Update( x, y, graphic.Z, new Angle( 0 ) );
			}

			// Leaving the bottom edge removes the enemy through Die alone, so no medal, score or
			// explosion happens.
			if( y < -60 ) {
				Die();
			}

		}

		void updateGraphic()
		{
			graphic.X = x;
			graphic.Y = y;
			if( flashFlag ) {
				graphic.pattern = 1;
			} else {
				graphic.pattern = 0;
			}
		}

		/// <summary>
		/// j󎞕Bo^ꂽS10
		/// </summary>
		public override void onDestroyed()
		{
			Medal.countUp( x, y );

			// Score and effects are issued before Die disposes the sprite, while x, y and
			// graphic.Z are still valid.
			GameVariables.addScore( ef );

			middleExplosion();
			throwSplinters( x, y, graphic.Z, spType, 64f, 64f, defaultSplinterScaleMin, defaultSplinterScaleMax, 8, 16 );

			Die();
		}

		/// <summary>
		/// Counts as outside the safe zone only once y is below 480, i.e. on screen.
		/// </summary>
		protected override bool outOfSafezone()
		{
			return y < 480;
		}

		protected override void Die()
		{
			deadFlag = true;
			graphic.Dispose();
		}

	}

}
