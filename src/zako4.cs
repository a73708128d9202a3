/*
 * Medium enemy that starts at y = 600 and moves toward smaller y at a speed set by difficulty. It
 * drifts sideways at a rate aimed to reach the ship's x at turnY. Past turnY it turns through a
 * pitch of 180, firing during the turn, then heads back and dies once y exceeds 600. startUp,
 * process and updateGraphic are hooked into Enemy's action slots. Destruction gives score, a medal
 * count, an effect, a sound and splinters.
 */
using System;
using SdlDotNet.Graphics;
using System.Drawing;
using SdlDotNet.Core;
using SdlDotNet.Audio;

namespace sample
{
	/// <summary>
	/// 中型ザコ（ほどほどに強い星に向かってくる奴）
	/// </summary>
	class zako4 : Enemy
	{
		/* 画像 */
		private Sprite graphic;

		/* 当たり判定 */
		private colRectangle colRect;

		/* 機動参照変数 */
		private float pitch;
		private float vx;		// x方向速度
		private float vy;		// y方向速度
		private float baseVy;
		private float turnY;

        protected int fireCounter;
        protected int intvlFire; // 弾を発射するフレーム間隔
        protected int nFire;     // 弾を発射する回数
        protected int nFireCounter;

        // 破壊時に出る破片の詳細
        protected Splinter.Type[] spType = { Splinter.Type.MiddleYellow, Splinter.Type.Pipe, Splinter.Type.MiddleDarkGray };

        protected float omega = 9.0f;
        protected float MaxVx = 2.5f;

		public zako4(int delay, float x, float turnY)
			: base(0, delay, new System.Drawing.SizeF(64, 64))
		{
			this.x = x;
			this.y = 600;
            this.turnY = turnY;

			/* 画像呼び出し・初期化 */
			this.graphic = new Sprite(x, y, 30, Sprite.Zako4, 0);
			this.graphic.Visible = false;
            this.initialAction = startUp;

			/* 当たり判定初期化 */
			colRect = new colRectangle(new RectangleF(0, 0, 60, 60));		// あたり大きさ
			colRect.CenterX = x;
			colRect.CenterY = y;

			/* 内部変数初期化 */
			this.ef = 500;			// 獲得点数
			// setParams must run before startUp, because startUp divides by the vy set here.
			setParams();
			this.action = process;
			this.onDraw = updateGraphic;
		}

        protected void startUp()
        {
            graphic.Visible = true;
            // vx is chosen so the ship's x is reached by the time y hits turnY, since the frames
            // to turnY are (turnY - y) / vy. Example: from y 600 to turnY 300 at vy -6 is 50
            // frames, so a ship 100 to the right gives vx 2, which is within the 2.5 cap.
            vx = (MyShip.point.X - x) / ((turnY - y) / vy);
            if (Math.Abs(vx) > MaxVx) { vx = MaxVx * Math.Sign(vx); }
        }

        /// <summary>
        /// パラメータ（速度と弾数、発射間隔）をゲーム困難度に応じたものに更新する
        /// </summary>
        protected void setParams()
        {
            switch (GameVariables.Level)
            {
                case GameLevel.Easy:
                case GameLevel.Normal:
                    this.baseVy = 6.0f;
                    this.vy = -baseVy;
                    break;
                case GameLevel.Hard:
                    this.baseVy = 7.0f;
                    this.vy = -baseVy;
                    break;
            }

            // The stage level picks the volley. Level 3 fires one bullet on the first turning
            // frame. Levels 4 and 5 start with the counter at 8 and fire on turning frames 1, 9
            // and 17. Any other level leaves nFire at 0, so this enemy never fires.
            switch (Scenes.Scene.Level)
            {
                case 3:
                    nFire = 1;
                    intvlFire = 0;
                    fireCounter = 0;
                    break;
                case 4:
                case 5:
                    nFire = 3;
                    intvlFire = 8;
                    fireCounter = intvlFire;
                    break;
            }
        }

		protected void process()
		{
            move();

			/* 当たり判定更新 */
			this.colRect.CenterX = this.x;
			this.colRect.CenterY = this.y;

			/* 画面外判定 */
			if (y > 600)
                Die();
		}

		protected void move()
		{
			/* 旋回 ＆ 上下移動 */
			if (y < turnY && pitch < 180) {
				pitch += omega;
				vy = -baseVy * Functions.Cos(pitch);
                attack();
			}

			/* 左右移動 */
			this.x += vx;
			// After the turn, vy keeps its last value and vx never changes, so the enemy moves in
			// a straight line until process calls Die.
			this.y += vy;
		}

		protected void attack()
		{
            if (nFireCounter < nFire) {
                if (++fireCounter >= intvlFire) {
                    Fire(Enemy.nBulletVel, EnBulletType.normal);
                    this.fireCounter = 0;
                    nFireCounter++;
                }
            }
		}

		protected void updateGraphic()
		{
			graphic.X = x;
			graphic.Y = y;
			// The pattern is pitch × 4 / 180 rounded, giving 0 at pitch 0, 2 at 90 and 4 at 180,
			// so five frames cover the turn.
			graphic.pattern = (int)((pitch * 4.0f / 180.0f) +0.5f);	// (画像の個数) / 360(度)
		}

		protected void drawRect()
		{
			Sprite.DrawRect(colRect.Rect, System.Drawing.Color.White);
		}

		protected override void Die()
		{
			/* 当たり判定をきれいさっぱり...... */
			deadFlag = true;
			armor = 0;

			graphic.Dispose();
		}

		public override void onDestroyed()
		{
			Die();

			/* 爆発エフェクト */
            new BombEffect2(0, x, y, 0, 0, 2);
			SoundManager.PlaySE(SoundManager.SEType.Small01);
            GameVariables.addScore(ef);
            Medal.countUp(x, y);

            throwSplinters(x, y, 30, spType, 32, 32, 0.3f, 0.6f, 1, 3);
		}

		public override ColType isCollisioned(Collision c)
		{
			if (!this.deadFlag)
			{
				if (colRect.isCollisioned(c))
				{
					// Only hits with positive power destroy the enemy, and only while it is inside
					// the frame. Any other overlap still reports Collisioned.
					if (c.power > 0 && isFrameIn())
					{
						onDestroyed();
                        return ColType.Destroyed;
					}
					return ColType.Collisioned;
					
				}
				return ColType.NotCollisioned;
			}
			return ColType.NotCollisioned;
		}
	}
}
