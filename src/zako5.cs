/*
 * A small enemy that steers toward a point beside the player's ship with a capped turn rate, then
 * toward a point past the ship, then keeps its last velocity until it leaves the screen. startUp
 * fixes the destination once. move sets velocity each frame, using graphic.Degree as the current
 * heading, which updateGraphic then realigns with the velocity. Opening shots come from a timed
 * command, and further shots follow after the first pass point.
 */
using System;
using System.Drawing;

namespace sample
{
	class zako5 : Enemy
	{
		private const int TIME_LIMIT = 300;
		private colRectangle colRect;
		private Sprite graphic;
		//挙動
		protected float destX;
		protected float destY;
		protected float vx;
		protected float vy;
		protected float speed;
		protected bool flagPass1;
		protected bool flagPass2;
		protected int nFire;
		protected int timesFired;
		protected int counterFire;
		protected int intvlFire;
		protected Splinter.Type[] spType = new Splinter.Type[] {
			Splinter.Type.MiddleBrown, 
			Splinter.Type.MiddleGray, 
			Splinter.Type.Pipe
		};
		protected float maxOmega = 2;
		protected float distPassPoint = 80 + 40;
		protected float distDest = 80 + 40;
		private int counter;
		private CommandExecutor firstFireCommand;

		// コンストラクタ
		public zako5(int delay, float x, float y) : base(0, delay, new SizeF(48, 48))
		{
			this.x = x;
			this.y = y;
			graphic = new Sprite(x, y, 30, Sprite.Zako5);
			graphic.Visible = false;
			ef = 500;
			colRect = new colRectangle(new RectangleF(0, 0, 40, 40));
			colRect.CenterX = x;
			colRect.CenterY = y;

			setParams();

			initialAction = startUp;
			action = process;
			onDraw = updateGraphic;
		}

		//初期化
		protected void startUp()
		{
			// The destination lies distDest (120) beyond the ship on the line from this enemy:
			// from (0,0) with the ship at (300,400), distance 500, it is (372,496). If the ship
			// shares either coordinate, the point is simply 120 less in y than the ship.
			if (MyShip.point.X - x != 0 && MyShip.point.Y - y != 0) {
				destX = MyShip.point.X + distDest * (MyShip.point.X - x) / (Functions.Dist(MyShip.point.X - x, MyShip.point.Y - y));
				destY = MyShip.point.Y + distDest * (MyShip.point.Y - y) / (Functions.Dist(MyShip.point.X - x, MyShip.point.Y - y));
			} else {
				destX = MyShip.point.X;
				destY = MyShip.point.Y - distDest;
			}

			graphic.Visible = true;
			graphic.Degree = Functions.Atan(destY - y, destX - x);
		}
		// 必要なパラメータの代入
		protected void setParams()
		{
			switch (GameVariables.Level) {
				// EasyMode
				case GameLevel.Easy:
				// NormalMode
				case GameLevel.Normal:
					// Easy falls through and uses these Normal settings.
					nFire = 1;
					intvlFire = 6;
					counterFire = 0;
					speed = 4;
					firstFireCommand = new CommandExecutor(1).Wait(20).Command(() => {
						Fire(Enemy.nBulletVel, EnBulletType.normal);
					}).Wait(15).Command(() => {
						Fire(Enemy.nBulletVel, EnBulletType.normal);
					});
					break;
				// HardMode
				case GameLevel.Hard:
					nFire = 2;
					intvlFire = 30;
					// With counterFire already equal to intvlFire, Hard fires its first follow-up
					// shot on the first frame after the pass; Normal waits 6 frames.
					counterFire = 30;
					speed = 4.5f;
					firstFireCommand = new CommandExecutor(1).Wait(16).Command(() => {
						Fire(Enemy.nBulletVel, EnBulletType.normal);
					}).Wait(10).Command(() => {
						Fire(Enemy.nBulletVel, EnBulletType.normal);
					}).Wait(10).Command(() => {
						Fire(Enemy.nBulletVel, EnBulletType.normal);
					});
					break;
			}
		}
		// 挙動処理
		protected void process()
		{
			move();
			attack();
			colRect.CenterX = x;
			colRect.CenterY = y;
			if (flagPass1 && flagPass2 && isFrameOut()) {
				Die();
			}
		}
		// 移動の処理
		protected void move()
		{
			float moveAngle = 0;
			if (!flagPass1) {
				float mx, my;//一瞬静止する座標
				float angle = Functions.Atan(MyShip.point.Y - y, MyShip.point.X - x);//自機との角度（rad）
				// The pass point is 120 from the ship at 90 degrees to either side of the
				// enemy-to-ship direction, the side chosen by the sign of AngleDiff(angle, 270).
				float escapeAngle = 90;//どっち側に退避するか
				if(Functions.AngleDiff(angle, 270) < 0) {
					escapeAngle = -escapeAngle;
				}
				mx = MyShip.point.X + Functions.Cos(angle + escapeAngle) * distPassPoint;
				my = MyShip.point.Y + Functions.Sin(angle + escapeAngle) * distPassPoint;
				moveAngle = Functions.Atan(my - y, mx - x);
				// The first pass counts once the enemy is within 120 of the ship and its heading
				// is turned more than 75 degrees away from the ship's direction.
				if (Functions.Dist(MyShip.point.X - x, MyShip.point.Y - y) < distPassPoint && Math.Abs(Functions.AngleDiff(graphic.Degree, angle)) > 75) {
					flagPass1 = true;
					maxOmega = 2.5f;//第一通過地点を過ぎると角速度を上げる、あくまで移動するだけだと追いつかれるおそれがあるため
				}
			} else if (!flagPass2) {
				moveAngle = Functions.Atan(destY - y, destX - x);
				if (Functions.Dist(destX - x, destY - y) < 50) {
					flagPass2 = true;
				}
			}
			if (!flagPass2) {
				// Turning per frame is clamped to maxOmega. After the second pass this block stops
				// running, so velocity stays fixed.
				float omega = Functions.AngleDiff(graphic.Degree, moveAngle);
				if (omega > maxOmega) {
					moveAngle = graphic.Degree + maxOmega;
				} else if (omega < -maxOmega) {
					moveAngle = graphic.Degree - maxOmega;
				}
				vx = speed * Functions.Cos(moveAngle);
				vy = speed * Functions.Sin(moveAngle);
			}

			// After 300 frames both passes are forced, so the enemy holds its current velocity and
			// may be removed once off-screen.
			if (++counter >= TIME_LIMIT) {
				flagPass1 = flagPass2 = true;
			}
			x += vx;
			y += vy;
		}
		// 攻撃の処理
		protected void attack()
		{
			firstFireCommand.Update();
			//最初の攻撃はsetParamsに書いたコマンドで、あとは通過後に呼応するコマンドで実行
			if (flagPass1 && timesFired < nFire) {
				if (++counterFire >= intvlFire) {
					counterFire = 0;
					Fire(Enemy.nBulletVel, EnBulletType.normal);
					timesFired++;
				}
			}
		}
		protected void updateGraphic()
		{
			graphic.X = x;
			graphic.Y = y;
			graphic.Degree = Functions.Atan(vy, vx);
		}
		protected void drawRect()
		{
			Sprite.DrawRect(colRect.Rect, Color.White);
		}
		//消滅処理
		protected override void Die()
		{
			deadFlag = true;
			armor = 0;
			graphic.Dispose();
		}

		public override void onDestroyed()
		{
			Die();
			new BombEffect2(0, x, y, 0, 0, 1.2f);
			SoundManager.PlaySE(SoundManager.SEType.Small01);
			GameVariables.addScore(ef);
			Medal.countUp(x, y);
			this.throwSplinters(x, y, 30, spType, 32, 32, 0.3f, 0.6f, 1, 3);
		}

		//自機の弾との当たり判定
		public override ColType isCollisioned(Collision c)
		{
			if (!deadFlag) {
				if (colRect.isCollisioned(c)) {
					// Hits while off-screen, or with zero power, register but do not destroy.
					if (c.power > 0 && isFrameIn()) {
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
