/*
 * A mine enemy drifts along a given direction while braking, then hands movement to a mover, and
 * bursts into a ring of bullets when the player's ship comes near or its countdown ends. Step runs
 * two swappable delegates each frame. The animation delegate moves from a one-shot intro to a
 * repeating spin once the intro stops. The movement delegate moves from the braking drift to the
 * proximity and timer checks once speed reaches zero. Being destroyed swaps the whole action so
 * the burst still happens.
 */
using System;
using System.Drawing;
using sample.MoveUtility;

namespace sample.MidEnemy {
	class Mine : MidEnemyB{
		private SpriteAnimation initialAnimation;
		private SpriteAnimation rotateAnimation;
		private Angle omega;
		private Angle direction;
		private float speed;
		private Action animationAction;
		private Action moveAction;
		/// <summary>
		/// Speed drops by this much each frame, so an initial speed of 2 drifts for 50 frames
		/// before stopping.
		/// </summary>
		private const float brake = 0.04f;
		private int timeLimit;
		
		public Mine(PointF location, float initialSpeed, Angle direction, int timeLimit) : base(300, 0, new SizeF(32, 32)) {
			x = location.X; y = location.Y;
			appearance = new GameObjectAppearance(new Sprite(x, y, z, Sprite.Mine, 0));
			initialAnimation = new SpriteAnimation(0, 4, 1, 5);
			rotateAnimation = new SpriteAnimation(4, 8, 1, 5);
			initialAnimation.AnimateOnce();
			colGroup = new CollisionGroup();
			colGroup.AddCollision(0, 0, 24, 24);
			colGroup.Update(x, y, angle);

			action = Step;
			omega = new Angle(1);
			angle = new Angle(Functions.rand(360));
			ef = 50;
			armor = 2;
			this.timeLimit = timeLimit;
			speed = initialSpeed;
			this.direction = direction;

			animationAction = InitAnimation;
			moveAction = InitMove;

		}
		
		/// <summary>
		/// Animation runs before movement, so a frame that ends in Bomb still sets the sprite
		/// pattern first.
		/// </summary>
		void Step() {
			animationAction();
			moveAction();
		}

		void InitAnimation() {
			angle += omega;
			appearance.Pattern = initialAnimation.Current;
			// The rotating loop starts only once the one-shot intro reports Stop, so the two
			// animations never overlap.
			if(initialAnimation.AnimationState == SpriteAnimation.State.Stop) {
				animationAction = NormalAnimation;
				rotateAnimation.AnimateRepeat();
			}
		}
		
		void NormalAnimation() {
			angle += omega;
			appearance.Pattern = rotateAnimation.Current;
		}
		
		void InitMove() {
			x += speed * Functions.Cos(direction.Value);
			y += speed * Functions.Sin(direction.Value);
			speed -= brake;
			// Once speed is zero or below, the mover is built and moveAction is replaced, so this
			// block runs only once.
			if(speed <= 0) {
				AccelMoveHelper mover = new AccelMoveHelper(new PointF(x, y));
				mover.Destinations = new DirectionalMove(new PointF(x, y), new Angle(270), 48, new AccelMoverParameter(.4f, .4f, .4f), 20, 12);
				this.mover = mover;
				moveAction = NormalMove;
			}
		}

		void NormalMove() {
			timeLimit--;
			// Two radii: inside 128 the mine flashes, and inside 64 it explodes at once.
			float dist = Functions.Dist(MyShip.point.X-x, MyShip.point.Y-y);
			if(dist < 128) {
				WarningFlash();
				if(dist < 64) Bomb();
			}
			// timeLimit is decremented first, so flashing covers the last 90 frames and the burst
			// fires on the frame it reaches exactly 0.
			if(timeLimit < 90) {
				WarningFlash();
				if(timeLimit == 0) Bomb();
			}
		}
		
		void WarningFlash() {
			// Remainders 2 and 3 give red and 0 and 1 give white, so the colour alternates every
			// two frames.
			if(timeLimit%4 > 1) appearance.BaseColor = Color.Red;
			else appearance.BaseColor = Color.White;
		}
		
		void Bomb() {
			new BombEffect2(0, x, y, 0, 0, 1.5f);
			SoundManager.PlaySE(SoundManager.SEType.Small01);
			// Eight shots 45 degrees apart, offset by the current spin angle, cover the full
			// circle.
			for(int i = 0; i < 8; i++) {
				Fire(angle.Value+i*45, nBulletVel, EnBulletType.normal);
			}
			Die();
		}

		protected override void OnHit(Collision c) {
			if(c.power == 0)
				armor = 0;
			base.OnHit(c);
		}

		protected override void OnDie() {
			base.OnDie();
			initialAnimation.Destroy();
			rotateAnimation.Destroy();
		}

		public override void onDestroyed() {
			GameVariables.addScore(ef);

			// Replaces Step, so on the next frame the mine bursts into bullets instead of moving.
			action = () => Bomb();
		}
	}
}
