/*
 * A collectible medal, plus static counters that decide when one appears and how much it is worth.
 * Each countUp from a destroyed enemy advances a shared counter, and reaching the interval for the
 * current difficulty spawns a medal at the shared level. Collecting a medal awards its level's
 * score and raises the next medal's level, while missing one resets that level to 0.
 */
using System;
using System.Drawing;
namespace sample
{
	class Medal:GameObject
	{
		/// <summary>
		/// Highest level index; colSize and scoreTable each have 10 entries, indices 0–9.
		/// </summary>
		private const int MAXLEVEL = 9;
		private static int currentLevel;
		private static int appearCount;
		/// <summary>
		/// Kills needed per medal, indexed by GameVariables.Level: 24, 16 or 8.
		/// </summary>
		private static int[] appearInterval = {
			24,
			16,
			8,
		};
		private const float Z = 40;

		private static SizeF[] colSize = {
			new SizeF(30, 34),
			new SizeF(46, 34),
			new SizeF(46, 34),
			new SizeF(48, 34),
			new SizeF(34, 36),
			new SizeF(58, 36),
			new SizeF(58, 36),
			new SizeF(64, 40),
			new SizeF(60, 50),
			new SizeF(72, 62),
		};
		private static int[]  scoreTable = {
			100,
			200,
			500,
			1000,
			2000,
			3000,
			4000,
			5000,
			10000,
			50000,
		};
		
		public static void resetState()
		{
			resetLevel();
			resetCount();
		}
		public static void countUp(float x,float y)
		{
			// Compared with ==, so the counter must hit the value exactly; it returns to 0 when a
			// medal spawns.
			if(++appearCount == appearInterval[(int)GameVariables.Level])
			{
				resetCount();
				new Medal(x,y,currentLevel);
			}
		}
		private static void resetCount()
		{
			appearCount = 0;
		}
		public static void resetLevel()
		{
			currentLevel = 0;
		}
		/// <summary>
		/// Only raises the level, never lowers it, and caps it at 9.
		/// </summary>
		public static void levelUp(int nextLevel)
		{
			if( currentLevel < nextLevel )
				currentLevel = nextLevel;
			if( currentLevel > MAXLEVEL )
				currentLevel = MAXLEVEL;
		}
		
		float vx;
		float vy;
		float ax;
		float ay;
		float termX;
		float termY;
		
		Sprite graphic;
		Sprite glow;
		float  glowCounter;
		colRectangle col;
		
		int score;
		int level;
		
		public Medal(float x,float y,int level):base(0,0)
		{
			this.x = x;
			this.y = y;
			this.level = level;
			graphic = new Sprite(x,y,Z,Sprite.Medal,level);
			graphic.HasShadow = true;
			
			glow = new Sprite(x,y,Z-1,Sprite.Medal,10);
			glow.HasShadow = false;
			glow.AlphaOption = AlphaOptions.addition;
			glow.Alpha = 0.5f;
			// Scales the glow to the collision width over 48, e.g. 30/48 = 0.625 at level 0.
			glow.magniX = glow.magniY = colSize[level].Width/48;
			
			col = new colRectangle(new RectangleF(new PointF(x,y),colSize[level]));
			
			// vx heads toward x 240, and ax removes a ninetieth of it each frame. Horizontal
			// motion stops after about 89 frames, having covered roughly 3/8 of the gap; from x 0
			// that is about 90 pixels.
			vx = (240-x)/120;
			// vy drops by 3.5/50 = 0.07 per frame from +3.5 to the −3.5 limit, which takes about
			// 100 frames.
			vy = 3.5f;
			
			ax = -vx/90;
			ay = -vy/50;
			
			termX = Math.Abs(ax);
			termY = -3.5f;
			
			this.action = new Action(move);
			this.onDraw = new Action(updateGraphic);
		}
		private void move()
		{
			if(Math.Abs(vx) > termX)
			{
				vx += ax;
				if(Math.Abs(vx) <= termX)
					vx = 0;
			}
			if(vy > termY)
			{
				vy += ay;
			}
			x += vx;
			y += vy;
			col.CenterX = x;
			col.CenterY = y;
			// Returning after got keeps the dead medal from also being tested against the edge.
			if(MyShip.isExist && MyShip.isCollisioned(col))
			{
				got();
				return;
			}
			// Once y is more than half the box height below 0, the medal counts as missed.
			if(y < -col.Rect.Height/2)
			{
				fail();
			}
		}
		private void got()
		{
			// Scored at this medal's own level; levelUp(level + 1) makes the next medal worth
			// more.
			GameVariables.addScore(scoreTable[level]);
			levelUp(level+1);
			new MovableBlinkText(x,y,0,1,scoreTable[level].ToString()+"pts",Align.center,Color.DarkGray,Color.Yellow,1,1,60,2);
			SoundManager.PlaySE(SoundManager.SEType.MedalItem1);
			Die();
		}
		private void fail()
		{
			resetLevel();
			Die();
		}
		private void updateGraphic()
		{
			graphic.X = x;
			graphic.Y = y;
			glow.X = x;
			glow.Y = y;
			// Alpha swings between 0.1 and 0.3; the counter adds 2° per frame and |cos| repeats
			// every 180°, so one pulse takes 90 frames.
			glow.Alpha = (1-Math.Abs(Functions.Cos(glowCounter)))*0.2f+0.1f;
			glowCounter += 2;
		}
		protected override void Die()
		{
			deadFlag = true;
			graphic.Dispose();
			glow.Dispose();
		}
	}
}
