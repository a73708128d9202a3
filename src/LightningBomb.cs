/*
 * A lightning effect covers a 480 by 480 area for BOMBTIME frames. Every few frames it redraws
 * random bolts from a center ball out to the area's edges, blinks them on and off, and destroys
 * enemy bullets that touch its collision rectangles. move runs each frame: it narrows the bolts
 * over the last 30 frames, checks collisions, rebuilds the bolt shapes every animInterval frames
 * into a pool of quad sprites, and every blinkInterval frames toggles visibility, dying once the
 * timer has run out. The static BossMode sets the power given to bombs built afterwards.
 */
using System;
using System.Drawing;

namespace sample
{
	internal class LightningBomb : GameObject
	{
		private const float Z = 40f;

		private const float regularPower = 0.8f;

		private const float bossPower = 0.4f;

		public const int BOMBTIME = 90;

		private int maxLine;

		private float[] knotX;

		private float[] knotY;

		private float[][] offsetX;

		private float[][] offsetY;

		private float hLine1;

		private float vLine1;

		private float centerX;

		private float centerY;

		private TransformableSprite[] branches;

		private int spriteCounter;

		private Sprite centerBall;

		private float radius;

		private int ballSizeIndex;

		private int animCounter;

		private Random rnd;

		private bool blinkFlag;

		private int blinkCounter;

		private Sprite blink;

		private bool invertFlag;

		private colRectangle[] col;

		private int nKnot = 16;

		private float maxOmega = 70f;

		private float minOmega = 40f;

		private float hLine2 = 480f;

		private float vLine2 = 480f;

		private float[] ballSize = new float[] { 1.6f, 1.4f };

		private int animInterval = 4;

		private int blinkInterval = 2;

		private int timer = BOMBTIME;

		private float widthScale = 1f;

		/// <summary>
		/// Shared by all bombs and read only in the constructor, so changing BossMode affects only
		/// bombs created afterwards.
		/// </summary>
		private static float power = regularPower;

		private static bool bossMode = false;

		public static bool BossMode
		{
			get
			{
				return bossMode;
			}
			set
			{
				bossMode = value;
				if (bossMode)
				{
					power = bossPower;
				}
				else
				{
					power = regularPower;
				}
			}
		}

		public LightningBomb(int priority, int delay, float x, float y) : base(500, 0)
		{
			// Upper bound on bolts: start angles are at least 0 and each step adds at least
			// minOmega, so 360 / 40 + 1 = 10 lines is enough.
			maxLine = (int)(360f / minOmega) + 1;
			knotX = new float[nKnot];
			knotY = new float[nKnot];
			offsetX = new float[maxLine][];
			offsetY = new float[maxLine][];
			for (int i = 0; i < nKnot; i++)
			{
				// Knot positions grow with the square of the index, from 0 to 1, so knots crowd
				// near the center; knot 5 is at 25/225, about 0.11.
				knotX[i] = (float)i * i / ((nKnot - 1) * (nKnot - 1));
				knotY[i] = 0f;
			}
			for (int j = 0; j < maxLine; j++)
			{
				offsetX[j] = new float[nKnot];
				offsetY[j] = new float[nKnot];
				for (int k = 0; k < nKnot; k++)
				{
					offsetX[j][k] = 0f;
					offsetY[j][k] = 0f;
				}
			}
			centerX = x;
			centerY = y;
			radius = 30f;
			rnd = new Random();
			// One quad sprite for each knot of each possible bolt; the pool is reused on every
			// redraw.
			branches = new TransformableSprite[maxLine * nKnot];
			for (int l = 0; l < branches.Length; l++)
			{
				branches[l] = new TransformableSprite(0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, Z, "lightningBranch", 1f, 1f, 63f, 1f, 63f, 63f, 1f, 63f, 1f, AlphaOptions.addition, 100f, false);
			}
			centerBall = new Sprite(centerX, centerY, 41f, Sprite.LightningBall, 0, 0f, 1f, AlphaOptions.addition, 1f, 1f, false);
			blink = new Sprite(240f, 240f, 39f, Sprite.WhitePlain, 0);
			blink.magniX = 480f;
			blink.magniY = 480f;
			blink.Red = (blink.Green = (blink.Blue = 0f));
			blink.Alpha = 0.25f;
			blink.Visible = false;
			col = new colRectangle[2];
			// vLine1 and hLine1 are still zero here, so this rectangle covers the whole 0 to 480
			// area.
			col[0] = new colRectangle(new RectangleF(vLine1, hLine1, vLine2 - vLine1, hLine2 - hLine1), power);
			col[1] = new colRectangle(new RectangleF(x, y, 128f * ballSize[0], 128f * ballSize[0]), power);
			col[1].CenterX = x;
			col[1].CenterY = y;
			SoundManager.PlaySE(SoundManager.SEType.Thunder1);
			action = new Action(move);
			onDraw = new Action(draw);
		}

		protected void move()
		{
			timer--;
			if (timer <= 30)
			{
				// Over the last 30 frames the width falls linearly from 1 to 0.4; timer 15 gives
				// 0.7.
				widthScale = timer / 30f * 0.6f + 0.4f;
			}
			checkCollision();
			if (++animCounter == animInterval)
			{
				spriteCounter = 0;
				animCounter = 0;
				rnd = new Random(Environment.TickCount);
				if (++ballSizeIndex == ballSize.Length)
				{
					ballSizeIndex = 0;
				}
				centerBall.magniY = (centerBall.magniX = ballSize[ballSizeIndex] * widthScale);
				for (int i = 0; i < maxLine; i++)
				{
					for (int j = 1; j < nKnot - 1; j++)
					{
						// Only interior knots are jittered. The X jitter is at most 0.33/256 of
						// the bolt length, while the Y jitter is -1, 0 or 1 scaled by j/15, so it
						// grows toward the tip.
						offsetX[i][j] = 1f / (nKnot * nKnot) * rnd.Next(-33, 34) / 100f;
						offsetY[i][j] = (float)rnd.Next(-1, 2) * j / (nKnot - 1);
					}
				}
				// Bolts start at a random angle below maxOmega and step by minOmega to maxOmega
				// degrees until a full turn is reached.
				float theta = rnd.Next(0, (int)maxOmega);
				int lineIndex = 0;
				while (theta < 360f)
				{
					PointF[] edgePoints = new PointF[4];
					float slope = Functions.Sin(theta) / Functions.Cos(theta);
					// Crossings of the bolt's line through the center with the left, top, bottom
					// and right edges.
					edgePoints[0] = new PointF(vLine1, (vLine1 - centerX) * slope + centerY);
					edgePoints[1] = new PointF(centerX + (hLine1 - centerY) / slope, hLine1);
					edgePoints[2] = new PointF(centerX + (hLine2 - centerY) / slope, hLine2);
					edgePoints[3] = new PointF(vLine2, (vLine2 - centerX) * slope + centerY);
					float minDist = float.MaxValue;
					int edgeIndex = 0;
					for (int k = 0; k < edgePoints.Length; k++)
					{
						float dist = Functions.Dist(centerX + radius * Functions.Cos(theta) - edgePoints[k].X, centerY + radius * Functions.Sin(theta) - edgePoints[k].Y);
						// Keeps the nearest crossing that lies ahead of the bolt: the dot product
						// of the bolt direction with the vector from the center to the crossing
						// must be positive. Distance is measured from the ball's rim.
						if (dist < minDist && radius * (0f - Functions.Cos(theta)) * (centerX - edgePoints[k].X) + radius * (0f - Functions.Sin(theta)) * (centerY - edgePoints[k].Y) > 0f)
						{
							minDist = dist;
							edgeIndex = k;
						}
					}
					// Longer bolts get more knots: a 640-pixel reach gives all 16, and 160 gives
					// 8.
					int knotCount = (int)(nKnot * Math.Sqrt(minDist / 640f));
					float width = rnd.Next(64, 96) * 1.2f * widthScale;
					float[] prevX = new float[2] { centerX, centerX };
					float[] prevY = new float[2] { centerY, centerY };
					for (int l = 0; l < knotCount; l++)
					{
						float[] nextX = new float[2];
						float[] nextY = new float[2];
						// Knot positions are rescaled so the last knot used lands about minDist
						// past the rim.
						float localX = radius + (knotX[l] * knotX[nKnot - 1] / knotX[knotCount - 1] + offsetX[lineIndex][l]) * minDist;
						float localY = 0f + (knotY[l] + offsetY[lineIndex][l]) * 64f;
						float knotPosX = localX * Functions.Cos(theta) - localY * Functions.Sin(theta);
						float knotPosY = localX * Functions.Sin(theta) + localY * Functions.Cos(theta);
						knotPosX += centerX;
						knotPosY += centerY;
						// Interior knots widen the bolt in proportion to the knot index; the last
						// knot instead puts both corners on the chosen edge, endWidth to either
						// side.
						if (l != knotCount - 1)
						{
							nextX[0] = localX * Functions.Cos(theta) - (localY - (1f + (l + 0.5f) / nKnot * width)) * Functions.Sin(theta) + centerX;
							nextY[0] = localX * Functions.Sin(theta) + (localY - (1f + (l + 0.5f) / nKnot * width)) * Functions.Cos(theta) + centerY;
							nextX[1] = localX * Functions.Cos(theta) - (localY + (1f + (l + 0.5f) / nKnot * width)) * Functions.Sin(theta) + centerX;
							nextY[1] = localX * Functions.Sin(theta) + (localY + (1f + (l + 0.5f) / nKnot * width)) * Functions.Cos(theta) + centerY;
						}
						else
						{
							float endWidth = width * (float)Math.Sqrt(minDist / 640f);
							switch (edgeIndex)
							{
							case 0:
								nextX[0] = vLine1;
								nextY[0] = knotPosY + endWidth;
								nextX[1] = vLine1;
								nextY[1] = knotPosY - endWidth;
								break;
							case 1:
								nextX[0] = knotPosX - endWidth;
								nextY[0] = hLine1;
								nextX[1] = knotPosX + endWidth;
								nextY[1] = hLine1;
								break;
							case 2:
								nextX[0] = knotPosX + endWidth;
								nextY[0] = hLine2;
								nextX[1] = knotPosX - endWidth;
								nextY[1] = hLine2;
								break;
							case 3:
								nextX[0] = vLine2;
								nextY[0] = knotPosY - endWidth;
								nextX[1] = vLine2;
								nextY[1] = knotPosY + endWidth;
								break;
							}
						}
						// Corners go previous pair, then next pair reversed, so each segment joins
						// the last; the first segment's previous corners are both the center, so
						// it narrows to a point there.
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
					theta += rnd.Next((int)minOmega, (int)maxOmega);
					lineIndex++;
				}
				// Hides the pool sprites that no bolt used this time.
				for (int m = spriteCounter; m < branches.Length; m++)
				{
					branches[m].Visible = false;
				}
			}
			if (++blinkCounter == blinkInterval)
			{
				centerBall.Visible = blinkFlag;
				for (int n = 0; n < spriteCounter; n++)
				{
					branches[n].Visible = blinkFlag;
				}
				blink.Visible = blinkFlag;
				blinkCounter = 0;
				blinkFlag = !blinkFlag;
				// Dies only when blinkFlag has just turned true, which is right after everything
				// was hidden, so the bomb ends in its hidden phase.
				if (blinkFlag && timer <= 0)
				{
					Die();
				}
			}
		}

		protected void draw()
		{
		}

		protected void checkCollision()
		{
			foreach (Enemy enemy in Enemy.enemies)
			{
				for (int i = 0; i < col.Length; i++)
				{
					// isCollisioned is called on every enemy for each rectangle and each frame, so
					// EnemyBreakableGun, for one, takes the power as damage in its own
					// isCollisioned; only bullets are destroyed here.
					if (enemy.isCollisioned(col[i]) != 0 && enemy is EnemyBullet)
					{
						enemy.onDestroyed();
					}
				}
			}
		}

		protected void drawCollision()
		{
			for (int i = 0; i < col.Length; i++)
			{
				Sprite.DrawRect(col[i].Rect, Color.Yellow);
			}
		}

		/// <summary>
		/// Disposes every sprite the bomb created.
		/// </summary>
		protected override void Die()
		{
			deadFlag = true;
			centerBall.Dispose();
			blink.Dispose();
			foreach (TransformableSprite transformableSprite in branches)
			{
				transformableSprite.Dispose();
			}
		}
	}
}
