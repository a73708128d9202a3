/*
 * Arm of the second-form boss. It holds an externally set position and angle, keeps seven hit
 * boxes and six muzzles laid out along itself, and passes every hit on to the body rather than
 * taking damage itself. Each frame the action recomputes the hit-box centres from x, y and angle,
 * and the draw callback copies the same values to the sprite. The arm dies when the body raises
 * its dead event.
 */
using sample.Scenes;
using System.Drawing;

namespace sample {
	/// <summary>
	/// 第2形態の腕
	/// </summary>
	class Boss2Arm : Enemy {
		private const int N_COLS = 7;
		private const int N_GUNS = 6;
		private bool leftSide;
		public float angle; //度数で指定する
		/// <summary>
		/// Together with minAngle this is the clamp that rotateTo applies: 180 to 270 for the left
		/// arm and 270 to 360 for the right arm.
		/// </summary>
		private readonly float maxAngle; //本体との最大角度範囲
		private readonly float minAngle; //本体との最小角度範囲
		private colRectangle[] colRects;
		private PointF[] colOffsets; //Boss2Armから見たオフセット
		private PointF[] gunOffsets;
		private Sprite graphic;
		public bool flashFlag; //当たり判定を受けている時、白く点滅させる
		private Boss2 body;

		public Boss2Arm(float x, float y, float z, bool isLeft,Boss2 body)
			: base(350,0) {
			this.body = body;
			body.deadEvent += (sender, e) => Die();
			this.x = x;
			this.y = y;
			this.graphic = new Sprite(x, y, z, Sprite.Boss2Arm, (isLeft) ? 0 : 1, 270f, 1f, AlphaOptions.normal, 1f, 1f);
			if (isLeft) {
				leftSide = true;
				maxAngle = 270;
				minAngle = 180;
			} else {
				leftSide = false;
				maxAngle = 360;
				minAngle = 270;
			}
			//当たり判定
			this.angle = 270;
			colOffsets = new PointF[N_COLS];
			colRects = new colRectangle[N_COLS];
			// Boxes 0 to 4 sit along the arm axis at 0 to 128. Box 5 is a tip box at 150, and box
			// 6 sits sideways at 32 with its sign mirrored between the left and right arms.
			for (int i=0; i<5; ++i) {
				colOffsets[i] = new PointF(i * 32, 0);
			}
			colOffsets[5] = new PointF(150, 0);
			colOffsets[6] = new PointF(32, (leftSide)?(-28):(28));
			colRects[0] = new colRectangle(new RectangleF(0, 0, 56, 56));
			colRects[1] = new colRectangle(new RectangleF(0, 0, 32, 32));
			colRects[2] = new colRectangle(new RectangleF(0, 0, 24, 24));
			colRects[3] = new colRectangle(new RectangleF(0, 0, 24, 24));
			colRects[4] = new colRectangle(new RectangleF(0, 0, 24, 24));
			colRects[5] = new colRectangle(new RectangleF(0, 0, 20, 20));
			colRects[6] = new colRectangle(new RectangleF(0, 0, 24, 24));
			// The rectangles start at the origin, so this places them before the first frame runs.
			updateCols();
			//弾発射オフセット
			gunOffsets = new PointF[N_GUNS];
			for (int i=0; i<N_GUNS; ++i) {
				gunOffsets[i] = new PointF(64 + i * 16, 0);
			}

			action = update;
			onDraw = updateGraphic;
		}

		private void update() {
			updateCols();
		}
		/// <summary>
		/// Rotates each offset by angle and adds x, y. Example: the right arm at 270 gives cos 0
		/// and sin −1, so offset (32, 28) becomes the centre (x + 28, y − 32).
		/// </summary>
		private void updateCols() {
			float cos = Functions.Cos(angle), sin = Functions.Sin(angle);
			for (int i=0; i<N_COLS; ++i) {
				colRects[i].CenterX = x + colOffsets[i].X * cos - colOffsets[i].Y * sin;
				colRects[i].CenterY = y + colOffsets[i].X * sin + colOffsets[i].Y * cos;
			}
		}

		/// <summary>
		/// The returned value comes from Functions.RotateTo before clamping, so it does not show
		/// whether the clamp changed the angle.
		/// </summary>
		public bool rotateTo(float angle, float rotSpeed) {
			bool ret = Functions.RotateTo(ref this.angle, angle, rotSpeed);
			if (this.angle > maxAngle) {
				this.angle = maxAngle;
			} else if (this.angle < minAngle) {
				this.angle = minAngle;
			}
			return ret;
		}
		public void fireGuns(float angle, float vel, EnBulletType bType) {
			PointF bPos = new PointF();
			float cos = Functions.Cos(this.angle), sin = Functions.Sin(this.angle);
			for (int i=0; i<N_GUNS; ++i) {
				bPos.X = x + gunOffsets[i].X * cos - gunOffsets[i].Y * sin;
				bPos.Y = y + gunOffsets[i].X * sin + gunOffsets[i].Y * cos;
				Fire(angle, vel, bType, bPos);
			}
		}
		/// <summary>
		/// Uses the same muzzle placement as the other overload, but each muzzle aims separately at
		/// the player's current position.
		/// </summary>
		public void fireGuns(float vel, EnBulletType bType) {
			PointF bPos = new PointF();
			float cos = Functions.Cos(this.angle), sin = Functions.Sin(this.angle);
			for (int i = 0; i < N_GUNS; ++i) {
				bPos.X = x + gunOffsets[i].X * cos - gunOffsets[i].Y * sin;
				bPos.Y = y + gunOffsets[i].X * sin + gunOffsets[i].Y * cos;
				Fire(Functions.Atan(MyShip.point.Y - bPos.Y, MyShip.point.X - bPos.X), vel, bType, bPos);
			}
		}

		private void updateGraphic() {
			graphic.X = x;
			graphic.Y = y;
			graphic.Degree = angle;
			// Pattern 0 or 1 picks the side, and adding 2 selects the flashing image. For example,
			// the right arm while flashing uses pattern 3.
			graphic.pattern = (leftSide?0:1)+(flashFlag?2:0);
		}

		private void drawRects() {
			foreach (colRectangle colRect in colRects) {
				Sprite.DrawRect(colRect.Rect, Color.White);
			}
		}

		public override void onDestroyed() {
		}
		public override ColType isCollisioned(Collision c) {
			foreach (colRectangle colRect in colRects) {
				// The first box that touches c forwards the hit to body.damage and returns its
				// result, so at most one box counts for each collision.
				if (colRect.isCollisioned(c)) return body.damage(c);
			}
			return ColType.NotCollisioned;
		}
		protected override void Die() {
			deadFlag = true;
			graphic.Dispose();
		}
	}
}
