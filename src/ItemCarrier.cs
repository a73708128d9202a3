/*
 * Moves an item-carrying enemy through a chain of action delegates until it either leaves the
 * screen or is destroyed. It enters invulnerable, then sweeps between x 40 and 440 and pauses at
 * each wall. After eight pauses it exits. When destroyed, it plays explosions and sound, adds
 * score and splinters, and drops an item. A static counter, shared by every carrier, picks which
 * item drops. isCollisioned subtracts damage and sets a one-frame flash that Draw shows as sprite
 * pattern 1.
 */
using System;
using System.Drawing;
using System.Diagnostics;

namespace sample
{
	class ItemCarrier:Enemy
	{
		public colRectangle ColRect{
			get { return colRect; }
		}
		
		private const int BOMB_INTERVAL = 5;
		
		private const float VELOCITY = 2f;
		private const float OUT_RANGE = 80f;
		private const int WIDTH = 60, HEIGHT = 70;
		private const int FIRE_INTERVAL = 120;
		private const float BULLET_SPEED = 7f;
		private float vx, vy;
		private Sprite graphic;
		private bool flashFlag, previousFlash;
		private colRectangle colRect;
		private int counter1, counter2, counter3;
		private const int MOVE_NUM = 8;
		
		/// <summary>
		/// Defaults to priority 300 and a start y of 600.
		/// </summary>
		public ItemCarrier(int delay, float x):this(300, delay, x, 600f)
		{}
		
		private int score = 2500;
		
		public ItemCarrier(int priority, int delay, float x, float y)
		:base(priority, delay, new SizeF(WIDTH+20, HEIGHT+10))
		{
			this.x = x;
			this.y = y;
			graphic = new Sprite(x, y, 30f, Sprite.ItemCarrier, 0);
			graphic.Degree = 270;
			// This sets only the initial box; UpdateCollision re-centres it on (x, y) every frame.
			colRect = new colRectangle(new RectangleF(x-30f, y+35f, WIDTH, HEIGHT));
			armor = 30f;
			// Drifts sideways toward the player's side first.
			if(x > MyShip.point.X)
				vx = -VELOCITY;
			else
				vx = VELOCITY;
			vy = -VELOCITY;
			action = Action1;
			onDraw = Draw;
			afterDraw = AfterDraw;
		}
		
		/// <summary>
		/// The counter is shared by all carriers and persists between them until Init resets it to
		/// 1.
		/// </summary>
		static int itemCounter = 1;
		public static void Init(){
			itemCounter = 1;
		}
		
		private void Action1()
		{
			y += vy;
			// Enters from above and cannot be damaged (Action1 returns NotDamaged) until it descends
			// below y 420.
			if(y<420)
				action = Action2;
			UpdateCollision();
		}
		
		private void Action2()
		{	
			x += vx;
			y -= VELOCITY/10;
			Fire();
			if(x >= 440f || x <= 40f){
				// The horizontal direction flips before the branch, so both the pause and the exit
				// leave the carrier facing away from the wall.
				vx *= -1;
				// counter2 grows after each finished pause. The first eight wall hits lead to
				// pauses, and the ninth hit, with counter2 equal to 8, sends the carrier out.
				if(counter2 == MOVE_NUM){
					counter1 = 0;
					vy = -VELOCITY;
					action = Action4;
				}else{
					counter3 = 0;
					action = Action3;
				}
			}
			UpdateCollision();	
		}
		
		private void Action3()
		{
			y -= VELOCITY/10;
			Fire();
			counter3 ++;
			// The pause lasts 40 calls, during which the carrier only sinks slowly.
			if(counter3 == 40){
				action = Action2;
				counter2++;
			}
			UpdateCollision();	
		}
		
		private void Action4()
		{
			y += vy;
			if(isFrameOut())
				Die();
			colRect.CenterX = x;
			colRect.CenterY = y;
		}
		
		private void DeadAction()
		{
			new BombEffect2(0, x, y, 0, 0, 1.4f, 1.1f, BombType.small1);
			new BombEffect2(0, x, y, 0, 0, 1.0f, 1.1f, BombType.small1);
			for(int i=0; i<6; i++){
				new BombEffect2(0, x, y, Functions.rand(360), Functions.rand(40)/10f+0.5f, Functions.rand(6)/10.0f+1.0f, 1, BombType.small1);
			}
			// Because the counter starts at 1, the 5th, 10th, 15th and later multiples of five of
			// the destroyed carriers drop a BomberItem.
			if(itemCounter%5 == 0) new BomberItem(x, y);
			else new PowerUpItem(5, x, y);
			itemCounter ++;
			
			SoundManager.PlaySE(SoundManager.SEType.Middle01);
			GameVariables.addScore(score);
			Splinter.Type[] spTypes = {Splinter.Type.LargeBrown, Splinter.Type.LargeGray, 
				Splinter.Type.MiddleBrown, Splinter.Type.MiddleGray,
				Splinter.Type.MiddleDarkGray, Splinter.Type.Pipe};
			throwSplinters(x, y, 30f, spTypes, 50f, 70f, 0.5f, 0.8f, 12, 17);
			Die();
		}
		
		private void Fire()
		{
		}
		
		private void UpdateCollision()
		{
			colRect.CenterX = x;
			colRect.CenterY = y;
			// A flash is allowed only if the previous frame did not flash, so sustained hits make
			// the sprite blink on alternate frames.
			previousFlash = flashFlag;
			flashFlag = false;
		}
		
		public override ColType isCollisioned(Collision c)
		{
			// Hits are ignored once the carrier is dead or already running its death action.
			if(!deadFlag && action != DeadAction){
				if(colRect.isCollisioned(c)){
					if(action != Action1){
						armor -= c.power;
						if(!previousFlash)
							flashFlag = true;
					}else{
						return ColType.NotDamaged;
					}
					// The test is strictly below zero, so with 30 armor exactly 30 damage leaves
					// it alive at 0.
					if(armor < 0){
						onDestroyed();
						return ColType.Destroyed;
					}
					return ColType.Damaged;
				}
				return ColType.NotCollisioned;
			}
			return ColType.NotCollisioned;
		}
		
		private void Draw()
		{
			graphic.X = x;
			graphic.Y = y;
			graphic.pattern = flashFlag?1:0;
		}
		
		private void AfterDraw()
		{}
		
		[Conditional("DEBUG")]
		private void DrawRect()
		{
			Sprite.DrawRect(colRect.Rect, Color.White);
		}


		protected override void Die()
		{
			deadFlag = true;
			graphic.Dispose();
		}
		
		public override void onDestroyed()
		{
			action = DeadAction;
			counter3 = 0;	
		}
	}
}
