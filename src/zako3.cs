/*
 * A small enemy that enters at y 600, decelerates to a stop at stopY, turns toward the player and
 * fires at intervals. After 350 frames of aiming it turns to 90° and accelerates away until it
 * leaves the frame. The action delegate steps through act1 to act4, each replacing itself, while
 * draw copies position and angle to the sprite. A hit destroys it only while it is inside the
 * frame, and each destruction feeds the medal counter.
 */
using System;
using System.Drawing;
using sample.Scenes;

namespace sample
{
	class zako3:Enemy
	{
		private const float OUT_WIDTH  = 64;
		private const float OUT_HEIGHT = 64;
		
		private const float Y_APPEAR = 600;
		
		private float vy;
		private float accy;
		
		private int fInterval;
		private int fCounter;
		private int counter;
		private int limit;
		private float angle;
		private float omega;
		
		private Sprite graphic;
		private colRectangle colRect;

		Splinter.Type[] spType = {
				Splinter.Type.MiddleGreen,
				Splinter.Type.MiddleGray,
				Splinter.Type.Pipe
		};

		public zako3(int delay,float x , float stopY) : base(0, delay, new SizeF(OUT_WIDTH,OUT_HEIGHT))
		{
			this.x = x;
			this.y = Y_APPEAR;
			this.angle = 270;
			graphic = new Sprite( x, y, 30, Sprite.Zako3, 0 );
			// Hidden until initialAction shows it.
			graphic.Visible = false;
			initialAction = delegate
			                {
			                	graphic.Visible = true;
			                };
			colRect = new colRectangle(new RectangleF(0,0,32,32));
			colRect.CenterX = x;
			colRect.CenterY = y;
			// Score added when destroyed.
			this.ef = 750;
			SetParams(stopY);
			action = new Action( act1 );
			onDraw = new Action(draw);
		}
		private void SetParams(float stopY)
		{
			// Levels 4 and above 5 set no firing interval here, so fInterval stays at 0 and the
			// enemy never fires.
			if(Scene.Level <= 3)
			{
				fInterval = 60;
				// Starting the counter at 50 of 60 lets the first shot come about 10 frames into
				// aiming, once the turn is done.
				fCounter  = 50;
				counter   = 0;
			}
			if(Scene.Level == 5)
			{
				fInterval = 45;
				fCounter  = 35;
				counter   = 0;
			}
			limit = 350;
			omega = 1.5f;
			accy  = 0.15f;
			// Chosen so that constant deceleration accy brings vy to 0 exactly at stopY, using v²
			// = 2·a·d. For example, stopY 300 gives d 300 and vy = −√90 ≈ −9.49, which reaches 0
			// after about 63 frames.
			vy    = (float)Math.Sqrt(Math.Abs(accy*2*(stopY-Y_APPEAR)));
			vy *= -Math.Sign(accy);
		}

		private void act1()
		{
			// Position moves before velocity changes, and act2 takes over on the first frame vy is
			// no longer negative.
			y += vy;
			vy += accy;
			
			if(vy >= 0)
			{
				action = new Action( act2 );
			}
			updateCollision();
		}

		private void act2()
		{
			// It fires only once the turn toward the player has finished this frame and the
			// interval, if one is set, has passed.
			if(Functions.RotateTo(ref angle,Functions.Atan(MyShip.point.Y-y,
			                                               MyShip.point.X-x),omega)
			   && fInterval > 0 && fCounter >= fInterval)
			{
				this.attack();
				fCounter = 0;
			}
			// The counter stops at fInterval, so a shot held back by an unfinished turn fires as
			// soon as the turn completes.
			if(fCounter < fInterval)
				fCounter++;

			counter++;
			updateCollision();
			// After 350 frames of aiming it switches to a faster 3° per frame turn.
			if(counter >= limit)
			{
				omega = 3;
				action = new Action( act3 );
			}
		}
		private void act3()
		{
			// Once facing 90° it restarts at vy 2 with the same 0.15 acceleration, moving toward
			// increasing y.
			if(Functions.RotateTo(ref angle,90,omega))
			{
				vy    = 2.0f;
				accy  = 0.15f;
				action = new Action( act4 );
			}
			updateCollision();
		}
		private void act4()
		{
			y += vy;
			vy += accy;
			updateCollision();
			if(isFrameOut())
			{
				Die();
			}
		}
		private void attack()
		{
			Fire( nBulletVel, EnBulletType.normal );
		}
		private void draw()
		{
			graphic.X = x;
			graphic.Y = y;
			graphic.Degree = angle;
		}
		private void drawRect()
		{
			Sprite.DrawRect(colRect.Rect,Color.White);
		}
		public override void onDestroyed()
		{
			// Die runs first, so the enemy is marked dead with armor 0 before the effect, the
			// score (ef 750), the medal count and the splinters.
			Die();
			new BombEffect2(x,y,0,0);
			SoundManager.PlaySE(SoundManager.SEType.Small01);
			GameVariables.addScore(ef);
			Medal.countUp(x, y);
			throwSplinters(x, y, 30, spType, 32, 32, 0.3f, 0.6f, 1, 3);
		}
		private void updateCollision()
		{
			colRect.CenterX = x;
			colRect.CenterY = y;
		}
		public override ColType isCollisioned(Collision c)
		{
			if(!deadFlag)
			{
				if(colRect.isCollisioned(c))
				{
					// Only a hit with power while on screen destroys it; other overlaps report
					// Collisioned without effect.
					if(c.power > 0 && isFrameIn())
					{
						onDestroyed();
						return ColType.Destroyed;
					}
					return ColType.Collisioned;
				}
				else
				{
					return ColType.NotCollisioned;
				}
			}
			return ColType.NotCollisioned;
		}
		protected override void Die()
		{
			deadFlag = true;
			armor    = 0;
			graphic.Dispose();
		}
	}
}
