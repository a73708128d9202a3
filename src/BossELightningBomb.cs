/*
 * A lightning bomb centered on (x, y). For BOMBTIME frames it destroys each enemy bullet touching
 * its two collision rectangles, rebuilds jagged rays from the center out to the play-area bounds
 * every animInterval frames, and blinks the ball, rays and a dimming sprite every blinkInterval
 * frames. move drives everything: rays share one set of knot positions plus per-ray jitter arrays,
 * and are drawn with a pool of four-corner sprites.
 */
using System;
using System.Drawing;

namespace sample
{
	class BossELightningBomb : GameObject
	{
		public const int BOMBTIME = 90;
		private const float Z = 40;
		private const float POWER = 0.8f;

		private int nKnot = 16;
		private float maxOmega = 70f;
		private float minOmega = 40f;
		private int maxLine;
		private float[] knotX;
		private float[] knotY;
		private float[][] offsetX, offsetY;
		private float hLine1, hLine2 = 480f, vLine1, vLine2 = 480f, centerX, centerY;
		private TransformableSprite[] branches;
		private int spriteCounter;
		private Sprite centerBall;
		private float radius;
		private float[] ballSize = {1.6f, 1.4f};
		private int ballSizeIndex;
		private int animCounter;
		private int animInterval = 4;
		private System.Random rnd;
		private bool blinkFlag;
		private int blinkCounter;
		private int blinkInterval = 2;
		private Sprite blink;
		private int timer = BOMBTIME;
		private bool invertFlag;
		private float widthScale = 1f;

		private colRectangle[] col;

		public BossELightningBomb(int priority, int delay, float x, float y) : base(500, 0)
		{
			// Each ray advances omega by at least minOmega, so 360/40 gives 9 steps; one more
			// makes 10 rays at most, and the offset and sprite arrays are sized by this bound.
			maxLine = (int)(360f / minOmega) + 1;
			knotX = new float[nKnot];
			knotY = new float[nKnot];
			offsetX = new float[maxLine][];
			offsetY = new float[maxLine][];
			for (int i = 0; i < nKnot; i++) {
				// Knots are spaced quadratically on 0..1 (i²/225 for 16 knots), e.g. knot 8 sits
				// near 0.28, so segments are short near the center and long toward the end.
				knotX[i] = (float)i * (float)i / ((nKnot - 1) * (nKnot - 1));
				knotY[i] = 0;
			}
			for (int l = 0; l < maxLine; l++) {
				offsetX[l] = new float[nKnot];
				offsetY[l] = new float[nKnot];
				for (int j = 0; j < nKnot; j++) {
					offsetX[l][j] = 0;
					offsetY[l][j] = 0;
				}
			}
			centerX = x;
			centerY = y;
			radius = 30f;
			rnd = new System.Random();
			branches = new TransformableSprite[maxLine * nKnot];
			for (int k = 0; k < branches.Length; k++) {
				branches[k] = new TransformableSprite(0, 0, 0, 0, 0, 0, 0, 0, Z, "lightningBranch", 1, 1, 63, 1, 63, 63, 1, 63, 1, AlphaOptions.addition, 100f, false);
			}
			centerBall    = new Sprite(centerX, centerY, 41, Sprite.LightningBall, 0, 0, 1, AlphaOptions.addition, 1f, 1f, false);

			blink = new Sprite(240, 240, 39, Sprite.WhitePlain, 0);
			blink.magniX = 480;
			blink.magniY = 480;
			blink.Red = blink.Green = blink.Blue = 0;
			blink.Alpha = 0.25f;
			blink.Visible = false;

			col = new colRectangle[2];
			// col[0] spans vLine1..vLine2 by hLine1..hLine2, the whole 480-by-480 area, and col[1]
			// is a square of 128 * 1.6 = 204.8 around the ball; neither rectangle moves afterward.
			col[0] = new colRectangle(new System.Drawing.RectangleF(vLine1, hLine1, vLine2 - vLine1, hLine2 - hLine1), POWER);
			col[1] = new colRectangle(new System.Drawing.RectangleF(x, y, 128f * ballSize[0], 128f * ballSize[0]), POWER);
			col[1].CenterX = x;
			col[1].CenterY = y;
			SoundManager.PlaySE(SoundManager.SEType.Thunder1);

			action  = move;
			onDraw = draw;
		}
		protected void move()
		{
			timer--;
			// Over the last 30 frames widthScale falls linearly from 1 to 0.4, e.g. timer 15 gives
			// 0.7, thinning both the rays and the ball.
			if (timer <= 30) {
				widthScale = timer / 30f * 0.6f + 0.4f;
			}
			checkCollision();
			// Every animInterval frames the whole bolt is rebuilt: spriteCounter restarts, the
			// ball alternates between the two ballSize values, and new jitter and rays are drawn.
			if (++animCounter == animInterval) {
				spriteCounter = 0;
				animCounter = 0;
				rnd = new System.Random(System.Environment.TickCount);
				if (++ballSizeIndex == ballSize.Length) {
					ballSizeIndex = 0;
				}
				centerBall.magniX = centerBall.magniY = ballSize[ballSizeIndex] * widthScale;

				for (int l = 0; l < maxLine; l++) {
					for (int i = 1; i < nKnot - 1; i++) {
						// Only inner knots get jitter, so ends stay put. The along-ray jitter is
						// tiny (at most about 0.0013 of the length), while the sideways step is
						// -1, 0 or 1 times i/15, so rays wander more toward their tips.
						offsetX[l][i] = 1f / (nKnot * nKnot) * rnd.Next(-33, 34) / 100f;
						offsetY[l][i] =          (float)rnd.Next(-1,   2) * (float)i  / (nKnot - 1);
					}
				}

				PointF manPos = new PointF(100, 400);
				float a = 0;
				float b = 0;
				bool isdivZero = false;
				// a and b give the line y = a*x + b through the midpoint of the center and manPos,
				// perpendicular to the segment joining them. When both share a y value the slope
				// is undefined, and isdivZero makes later code use x = manPos.X instead.
				if (manPos.Y - centerY != 0) {
					a = -(manPos.X - centerX) / (manPos.Y - centerY);
					PointF c = new PointF((manPos.X - centerX) / 2 + centerX, (manPos.Y - centerY) / 2 + centerY);
					if (a == 0) {
						b = c.Y;
					} else {
						b = c.Y - c.X * a;
					}
				} else {
					isdivZero = true;
				}

				float omega = rnd.Next(0, (int)maxOmega);
				int lineIndex = 0;
				while (omega < 360) {
					PointF[] point = new PointF[5];
					// d is the ray's slope. Points 0 to 3 are where its line meets the vLine1,
					// hLine1, hLine2 and vLine2 bounds, and point 4 is where it meets the y = a*x
					// + b line.
					float d = Functions.Sin(omega) / Functions.Cos(omega);
					point[0] = new PointF(vLine1, (vLine1 - centerX) * d + centerY);
					point[1] = new PointF(centerX + (hLine1 - centerY) / d, hLine1);
					point[2] = new PointF(centerX + (hLine2 - centerY) / d, hLine2);
					point[3] = new PointF(vLine2, (vLine2 - centerX) * d + centerY);
					if (d == 0) {
						point[4] = new PointF((centerY - b) / a, centerY);
					} else {
						float e = 0;
						float f = centerY - centerX * d;
						if (isdivZero) {
							e = manPos.X;
						} else {
							e = (b - f) / (d - a);
						}
						point[4] = new PointF(e, d * e + f);
					}

					float g = System.Single.MaxValue;
					int edgeIndex = 0;
					// The end is the nearest of the five points, measured from the ray's start at
					// radius from the center, among those lying ahead along omega (positive dot
					// product). g is that distance and edgeIndex says which line it lies on.
					for (int j = 0; j < point.Length; j++) {
						float h;
						if ((h = Functions.Dist(centerX + radius * Functions.Cos(omega) - point[j].X, centerY + radius * Functions.Sin(omega) - point[j].Y)) < g
							&& radius * -Functions.Cos(omega) * (centerX - point[j].X) + radius * -Functions.Sin(omega) * (centerY - point[j].Y) > 0) {
							g = h;
							edgeIndex = j;
						}
					}

					// Segment count grows with the square root of length: g = 160 gives 16 * 0.5 =
					// 8 segments.
					int num = (int)(nKnot * System.Math.Sqrt((double)(g / 640.0f)));

					float width = rnd.Next(64, 96) * 1.2f * widthScale;
					float q = centerX;
					float r = centerY;
					float[] prevX = new float[] {q, q};
					float[] prevY = new float[] {r, r};

					for (int k = 0; k < num; k++) {
						float[] nextX = new float[2];
						float[] nextY = new float[2];
						// Dividing by knotX[num-1] stretches the used knots so the last sits at
						// radius + g along the ray. dx runs along the ray and dy sideways (64 per
						// unit), and both are then rotated by omega.
						float dx = radius + (knotX[k] * knotX[nKnot - 1] / knotX[num - 1] + offsetX[lineIndex][k]) * g;
						float dy = 0 + (knotY[k] + offsetY[lineIndex][k]) * 64f;
						float exX = dx * Functions.Cos(omega) - dy * Functions.Sin(omega);
						float exY = dx * Functions.Sin(omega) + dy * Functions.Cos(omega);
						exX += centerX;
						exY += centerY;
						if (k != num - 1) {
							// Inner joints sit ±(1 + (k+0.5)/16 * width) off the ray's midline, so
							// the bolt widens outward.
							nextX[0] = dx * Functions.Cos(omega) - (dy - (1 + (k + 0.5f) / nKnot * width)) * Functions.Sin(omega) + centerX;
							nextY[0] = dx * Functions.Sin(omega) + (dy - (1 + (k + 0.5f) / nKnot * width)) * Functions.Cos(omega) + centerY;
							nextX[1] = dx * Functions.Cos(omega) - (dy + (1 + (k + 0.5f) / nKnot * width)) * Functions.Sin(omega) + centerX;
							nextY[1] = dx * Functions.Sin(omega) + (dy + (1 + (k + 0.5f) / nKnot * width)) * Functions.Cos(omega) + centerY;
						} else {
							// The last joint pair is laid along the line that was hit, with
							// half-width h, so the ray ends flush with it.
							float h = width * (float)System.Math.Sqrt((double)(g / 640.0f));
							switch (edgeIndex) {
								case 0:
									nextX[0] = vLine1;
									nextY[0] = exY + h;
									nextX[1] = vLine1;
									nextY[1] = exY - h;
									break;
								case 1:
									nextX[0] = exX - h;
									nextY[0] = hLine1;
									nextX[1] = exX + h;
									nextY[1] = hLine1;
									break;
								case 2:
									nextX[0] = exX + h;
									nextY[0] = hLine2;
									nextX[1] = exX - h;
									nextY[1] = hLine2;
									break;
								case 3:
									nextX[0] = vLine2;
									nextY[0] = exY - h;
									nextX[1] = vLine2;
									nextY[1] = exY + h;
									break;
								case 4:
									if (isdivZero) {
										nextX[0] = x;
										nextY[0] = exY - h;
										nextX[1] = x;
										nextY[1] = exY + h;
									} else {
										float slopeAngle = Functions.Atan(a, 1);
										float cosA = Functions.Cos(slopeAngle);
										float sinA = Functions.Sin(slopeAngle);
										nextX[0] = exX + cosA * h;
										nextY[0] = exY + sinA * h;
										nextX[1] = exX - cosA * h;
										nextY[1] = exY - sinA * h;
									}
									break;
							}
						}
						q = exX;
						r = exY;
						branches[spriteCounter].px[0] = prevX[0];
						branches[spriteCounter].px[1] = nextX[0];
						branches[spriteCounter].px[2] = nextX[1];
						branches[spriteCounter].px[3] = prevX[1];
						branches[spriteCounter].py[0] = prevY[0];
						branches[spriteCounter].py[1] = nextY[0];
						branches[spriteCounter].py[2] = nextY[1];
						branches[spriteCounter].py[3] = prevY[1];
						branches[spriteCounter].Visible = true;
						spriteCounter++;
						prevX[0] = nextX[0];
						prevX[1] = nextX[1];
						prevY[0] = nextY[0];
						prevY[1] = nextY[1];
					}
					omega += rnd.Next((int)minOmega, (int)maxOmega);
					lineIndex++;
				}

				for (int m = spriteCounter; m < branches.Length; m++) {
					branches[m].Visible = false;
				}
			}
			// All pieces and the dimming sprite are shown or hidden together. The bomb dies only
			// right after a hiding step, once the timer has run out.
			if (++blinkCounter == blinkInterval) {
				centerBall.Visible = blinkFlag;
				for (int n = 0; n < spriteCounter; n++) {
					branches[n].Visible = blinkFlag;
				}
				blink.Visible = blinkFlag;
				blinkCounter = 0;
				blinkFlag = !blinkFlag;

				if (blinkFlag && timer <= 0) {
					Die();
				}
			}
		}
		protected void draw()
		{
		}

		protected void checkCollision() {
			// Only EnemyBullet objects touching either rectangle are destroyed; other enemies are
			// left alone.
			foreach (Enemy obj in Enemy.enemies) {
				for (int k = 0; k < col.Length; k++) {
					if (obj.isCollisioned(col[k]) != ColType.NotCollisioned) {
						if (obj is EnemyBullet) {
							obj.onDestroyed();
						}
					}
				}
			}
		}
		protected void drawCollision() {
			for (int i = 0; i < col.Length; i++) {
				Sprite.DrawRect(col[i].Rect, System.Drawing.Color.Yellow);
			}
		}
		protected override void Die()
		{
			deadFlag = true;
			centerBall.Dispose();
			blink.Dispose();
			foreach (TransformableSprite branche in branches) {
				branche.Dispose();
			}
		}
	}
}
