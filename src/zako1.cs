/*
 * Small enemy that homes in on the player at speed 4 and fires aimed shots according to the level.
 * Once within 80 units it keeps its last velocity until isFrameOut reports it out, then dies. It
 * stays hidden until its initial action and moves a single 30×30 hit box to its position every
 * frame. When destroyed it awards ef (500) as score, plus a medal, an explosion, a sound and
 * splinters.
 */
using System;
using System.Drawing;
using sample.Scenes;

namespace sample {
	/// <summary>
	/// 空中制圧型 瑞鳳
	/// </summary>
	class zako1 : Enemy {
		//定数
		private const float VELOCITY = 4.0f;
		private const float OUT_RANGE = 64.0f;
		private const int WIDTH = 30;
		private const int HEIGHT = 30;

		//変数
		private float vx, vy;
		private Sprite graphic;
		private colRectangle colRect;
		private int counter = 40;
		private int fireInterval;
		private int fireWait;
		private float fireVel = nBulletVel;
		private Splinter.Type[] spType = new[] { Splinter.Type.MiddleBrown, Splinter.Type.MiddleGray, Splinter.Type.Pipe };

		public colRectangle ColRect {
			get {
				return this.colRect;
			}
		}

		public zako1(int priority, int delay, float x, float y)
			: base(priority, delay,new SizeF(OUT_RANGE,OUT_RANGE)){
			this.x = x;
			this.y = y;
			this.graphic = new Sprite(x, y, 30, Sprite.Zako1, 0);
			this.graphic.Visible = false;
			this.initialAction = () => this.graphic.Visible = true;
			// Action1 and Action2 reset the centre every frame, so only the 30×30 size carries
			// over.
			colRect = new colRectangle(new RectangleF(x - 15.0f, y + 15.0f, WIDTH, HEIGHT));
			ef = 500;
			SetParams();

			action = Action1;
			onDraw = this.Draw;
			afterDraw = this.AfterDraw;
		}

		/// <summary>
		/// Unlisted levels keep counter 40 with fireWait and fireInterval 0, and they never fire
		/// because the shot test requires fireInterval &gt; 0.
		/// </summary>
		private void SetParams() {
			switch (Scene.Level) {
				case 5:
					// Unlike levels 1 to 3, which set counter to 1 for exactly one shot, level 5 starts
					// it at 61 for four shots.
					counter = 61;
					fireWait = 10;
					fireInterval = 20;
					break;
				case 1:
				case 2:
				case 3:
					// After the 40-frame wait, counter goes from 1 to 0, and 0 % 40 == 0, so there
					// is exactly one shot.
					counter = 1;
					fireWait = 40;
					fireInterval = 40;
					break;
				default:
					break;
			}
		}

		private void Action1() {
			float tx = MyShip.point.X - x;
			float ty = MyShip.point.Y - y;
			float dist = (float)Math.Sqrt(tx * tx + ty * ty);

			// Moves by the previous frame's velocity before computing the new one, so the first
			// frame does not move and each turn lags one frame.
			x += vx;
			y += vy;
			vx = tx / dist * VELOCITY;
			vy = ty / dist * VELOCITY;

			if (fireWait > 0) {
				--fireWait;
			} else if (counter > 0) {
				--counter;
				if (fireInterval > 0 && counter % fireInterval == 0) {
					float angle = Functions.Atan(MyShip.point.Y - y, MyShip.point.X - x);
					Fire(angle, fireVel, EnBulletType.normal);
				}
			}
		
			// Switching here freezes the heading, because Action2 never recomputes vx and vy and
			// does not fire.
			if (dist < 80) {
				action = Action2;
			}

			colRect.CenterX = x;
			colRect.CenterY = y;
		}

		private void Action2() {
			x += vx;
			y += vy;

			if (isFrameOut()) {
				Die();
			}

			colRect.CenterX = x;
			colRect.CenterY = y;
		}

		/// <summary>
		/// 当たり判定
		/// </summary>
		public override ColType isCollisioned(Collision c) {
			if (deadFlag) return ColType.NotCollisioned;
			if (colRect.isCollisioned(c)) {
				// Only hits with positive power while on screen destroy it. Other touching hits
				// report Collisioned with no effect.
				if (c.power > 0 && isFrameIn()) {
					onDestroyed();
					return ColType.Destroyed;
				}
				return ColType.Collisioned;
			} else {
				return ColType.NotCollisioned;
			}
		}

		//------------------------描画------------------------//

		/// <summary>
		/// 機体描画
		/// </summary>
		private void Draw() {
			this.graphic.X = this.x;
			this.graphic.Y = this.y;
			// Points the sprite along the current velocity.
			this.graphic.Degree = Functions.Atan( vy, vx);
		}

		/// <summary>
		/// 後描画（主に矩形など
		/// </summary>
		private void AfterDraw() {
		}

		/// <summary>
		/// デバッグ用矩形描画
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		private void DrawRect() {
			Sprite.DrawRect(colRect.Rect, Color.White);
		}

		protected override void Die() {
			this.deadFlag = true;
			this.armor = 0;
			this.graphic.Dispose();
		}
		public override void onDestroyed() {
			Die();
			new BombEffect2(x, y, vx, vy);
			SoundManager.PlaySE(SoundManager.SEType.Small01);
			GameVariables.addScore(this.ef);
			Medal.countUp(x, y);
			throwSplinters(x, y, graphic.Z, spType, 32, 32, 0.3f, 0.6f, 1, 3);
		}
	}
}
