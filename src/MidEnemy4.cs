/*
 * Controls a mid-size turret enemy. It spawns hidden above the field and becomes visible through
 * initialAction. It descends for 110 frames, holds, and climbs away after frame 550. Each frame
 * the turret turns toward the player at a limited rate, and a level-dependent command script fires
 * large shells along the turret angle. Each shot sets a recoil that Draw uses to pull the barrel
 * back and that decays over time. Destruction adds score ef, spawns a medal and splinters, and
 * disposes every sprite.
 */
using System;
using System.Drawing;

namespace sample
{
	// 砲弾辺敵
	class MidEnemy4 : MidEnemyA
	{
		private const int OUT_WIDTH = 70;
		private const int OUT_HEIGHT = 80;
		private Sprite graphic;
		private Sprite[] turretParts;
		private CommandExecutor attackProgram;
		
		private const int ANIMATION_INTERVAL = 5;
		private float bulletVel = Enemy.lBulletVel;
		private const int FIRE_INTERVAL = 20;// ラピッドショット
		private int moveCounter = 0;
		private int attackCounter = -60;
		private float turretAngle = 270f;
		private const float MAX_T_ROTATE = 1.2f;//deg/frame
		private int recoil;
		private const float VELOCITY = 2f;// 移動速度
		private Splinter.Type[] spType = {Splinter.Type.LargeGreen, 
			Splinter.Type.MiddleDarkGray, Splinter.Type.MiddleGreen,
			Splinter.Type.MiddleGray, Splinter.Type.Pipe};
		public MidEnemy4(int priority, int delay, int x):
		base(3, priority, delay, new SizeF(OUT_WIDTH, OUT_HEIGHT)){
			this.x = x;
			// Spawns above the visible field, somewhere in y 560 to 619, and descends into view.
			y = 560 + Functions.rand(60);
			graphic = new Sprite(x, y, 25f, Sprite.MidEnemy4, 0);
			// Two turret layers sit just above the hull, at z 26 and 27. Part 0 is the one that
			// recoils.
			turretParts = new Sprite[]{null, null};
			for(int i=0; i<turretParts.Length; i++){
				turretParts[i] = new Sprite(x, y, 25f+i+1f, Sprite.MidEnemy4, 2+i);
				turretParts[i].Degree = -90f;
				turretParts[i].Visible = false;
			}
			graphic.Degree = 90f;
			graphic.Visible = false;
			initialAction = () => {
				graphic.Visible = true;
				for(int i=0; i<turretParts.Length; i++){
					turretParts[i].Visible = true;
				}
			};
			
			// Three collision boxes, set by offset and size, are registered together by
			// setCollision.
			collisionOffsets[0] = new PointF(0f, 9.5f);
			collisionOffsets[1] = new PointF(0f, 16f);
			collisionOffsets[2] = new PointF(0f, 8f);
			collisionSize[0] = new SizeF(8f, 127f);
			collisionSize[1] = new SizeF(126f, 12f);
			collisionSize[2] = new SizeF(72f, 48f);
			setCollision();
			
			armor = 52f;
			ef = 10000;
			SetParams();
			action = Action1;
			onDraw = Draw;
			
		}
		
		void SetParams()
		{
			// Only levels 1 and 5 add commands. On any other level the script gets no commands.
			attackProgram = new CommandExecutor(0, 60);
			switch(Scenes.Scene.Level){
			case 1:
				// The first wait is 70 frames, and 50 on level 5. Each volley fires three shots 10
				// frames apart.
				attackProgram.Wait(70)
					.Command(FireCannon)
					.Wait(10)
					.Command(FireCannon)
					.Wait(10)
					.Command(FireCannon);
				break;
			case 5:
				attackProgram.Wait(50)
					.Command(FireCannon)
					.Wait(10)
					.Command(FireCannon)
					.Wait(10)
					.Command(FireCannon);
				break;
			}
		}
		
		// ダミー引数
		public MidEnemy4(int delay, int x):this(300, delay, x){
		}
		
		private void Action1()
		{
			Move();
			Attack();
		}
		
		private void Move()
		{
			// Descends for the first 110 frames, holds until frame 550, then climbs and is removed
			// once it leaves the frame.
			if(moveCounter < 110)
				y -= VELOCITY;
			// 11*50 is 550 frames, so there is a hold of 440 frames between the end of the descent
			// and the exit.
			if(moveCounter > 11*50){
				y += VELOCITY;
				if(isFrameOut())
					Die();
			}
			moveCounter ++;
			updateCollisionPosition(0f);
		}
		
		private void Attack()
		{
			MoveTurret(MyShip.point);
			attackProgram.Update();
			
			// Recoil starts at 16 and drops by 2 each frame, so the barrel returns after 8 frames.
			if(recoil > 0)
				recoil -= 2;
				
			attackCounter ++;
		}
		
		/// <summary>
		/// The turret turns by at most MAX_T_ROTATE per call and snaps to the target once it is
		/// within that step. For example, a difference of 5 lowers turretAngle by 1.2, while a
		/// difference of 0.5 sets it straight to the target. A positive difference lowers the angle
		/// and a negative one raises it.
		/// </summary>
		private void MoveTurret(PointF target)
		{
			float rad = Functions.Atan(target.Y - y, target.X - x);
			float diff = Functions.AngleDiff(rad, turretAngle);
			if(diff > 0){
				if(diff > MAX_T_ROTATE)
					turretAngle -= MAX_T_ROTATE;
				else
					turretAngle = rad;
			}else if(diff < 0){
				if(diff < -MAX_T_ROTATE)
					turretAngle += MAX_T_ROTATE;
				else
					turretAngle = rad;
			}
		}
		
		private void FireCannon()
		{
			
			// The shell spawns 48 units out along the turret angle, at the barrel tip rather than
			// at the hull centre.
			Fire(turretAngle, bulletVel, EnBulletType.large, new PointF(x+48*Functions.Cos(turretAngle), y+48*Functions.Sin(turretAngle)));
			recoil = 16;
		}
		
		private void Draw()
		{
			graphic.X = x;
			graphic.Y = y;
			for(int i=0; i<turretParts.Length; i++){
				turretParts[i].X = x;
				turretParts[i].Y = y;
				// The sprite angle is truncated to a whole number, while turretAngle itself keeps
				// its fraction.
				turretParts[i].Degree = (int)turretAngle;
				if(i == 0){
					// The barrel is pushed back, opposite the firing direction, by the current
					// recoil.
					turretParts[i].X -= recoil*Functions.Cos(turretAngle);
					turretParts[i].Y -= recoil*Functions.Sin(turretAngle);
				}
			}
			if(flashFlag)
				graphic.pattern = 1;
			else
				graphic.pattern = 0;
		}
		
		
		public override void onDestroyed()
		{
			middleExplosion(1.2f, 7);
			GameVariables.addScore(ef);
			Medal.countUp(x, y);
			throwSplinters(x, y, 25f, spType, 70f, 50f, defaultSplinterScaleMin, defaultSplinterScaleMax, 17, 24);
			Die();
		}
		
		protected override bool outOfSafezone()
		{
			// Below y 480 the enemy is on screen and counts as outside the safe zone.
			return y < 480;
		}
		
		/// <summary>
		/// Every sprite is disposed here, because hidden ones created in the constructor are owned
		/// by this enemy too.
		/// </summary>
		protected override void Die()
		{
			deadFlag = true;
			graphic.Dispose();
			for(int i=0; i<turretParts.Length; i++)
				turretParts[i].Dispose();
		}
	}
}
