/*
 * A destructible turret attached to a master object. Each update can re-place it at an offset
 * rotated by the master's angle, and turns the firing controller by the master's change in angle.
 * It also rotates the collision rectangles around the turret by the sprite's angle. Hits lower
 * armor and flash the sprite; at zero armor the turret plays effects, awards score and a medal,
 * and disposes the controller. The master must be non-null, because the constructor reads its
 * angle.
 */
using System;
using System.Drawing;



namespace sample
{
	class EnemyBreakableTurret : Enemy, IDisposable
	{
		private PointF offset;

		private EnemyTurret turretOperator;
		public EnemyTurret TurretController { get { return turretOperator; } }

		private IEnemyHavingTurrets master;
		private float prevMastersAngle;

		private Sprite graphic;
		private int spritePattern, flashPattern;
		private bool flashFlag, previousFlash;

		private colRectangle[] collisions;
		private PointF[] collisionOffset;

		private Splinter.Type[] spTypes;
		private bool isSmall;
		private float bombsize;

		public delegate bool OutOfSafeZone ();
		public OutOfSafeZone outOfSafezone;

		private bool autoPositioning;

		public bool enableCollision = true;

		public EnemyBreakableTurret ( int priority, float x, float y,
						Sprite graphic, int normalPattern, int flashPattern,
						Splinter.Type[] splinterType, PointF[] fireOffsets, colRectangle[] collisions,
						IEnemyHavingTurrets master, PointF offset, bool autoPositioning,
						EnBulletType bulletType, bool autoAiming,
						Range<float> rotRange, float sealingDistance,
						float armor, int score, bool small, float bombsize )
			: base ( priority, 0 )
		{
			this.x = x;
			this.y = y;

			this.graphic = graphic;
			this.spritePattern = normalPattern;
			this.flashPattern = flashPattern;
			this.spTypes = splinterType;

			this.collisions = collisions;
			if ( collisions != null )
			{
				// Offsets are taken from where the rectangles sit at construction relative to (x,
				// y), so callers must place the rectangles around the turret's starting point.
				this.collisionOffset = new PointF[collisions.Length];
				for ( int i = 0; i < collisionOffset.Length; ++i )
				{
					collisionOffset[i] = new PointF ( collisions[i].CenterX - x, collisions[i].CenterY - y );
				}
			}

			this.master = master;
			// Remembers the master's angle so that updatePosition turns the controller only by the
			// change since the last frame.
			this.prevMastersAngle = master.getAngle ();
			this.offset = offset;
			this.autoPositioning = autoPositioning;

			this.turretOperator = new EnemyTurret ( graphic, fireOffsets, bulletType, autoAiming, rotRange, sealingDistance );

			this.armor = armor;
			this.ef = score;
			this.isSmall = small;
			this.bombsize = bombsize;
			this.action = this.update;
			this.onDraw = this.updateGraphics;
		}

		public override void onDestroyed ()
		{
			if ( isSmall )
			{
				new BombEffect2 ( 0, x, y, 0.0f, 0.0f, bombsize );
				SoundManager.PlaySE ( SoundManager.SEType.Small01 );

				throwSplinters ( x, y, graphic.Z, spTypes,
					10.0f, 10.0f, 0.8f, 1.6f, 5, 8 );
			}
			else
			{
				middleExplosion ( bombsize, 6 );

				throwSplinters ( x, y, graphic.Z, spTypes,
					24.0f, 24.0f, 0.8f, 2.0f, 10, 18 );
			}

			Medal.countUp ( x, y );

			GameVariables.addScore ( ef );

			Die ();
		}

		protected void update ()
		{
			// The flash flag lasts one frame: it is cleared here and set again by a hit. Keeping
			// last frame's value means continuous hits flash every other frame.
			previousFlash = flashFlag;
			flashFlag = false;

			if ( autoPositioning )
				updatePosition ();

			updateCollisionPosition ();
		}

		
		protected void updatePosition ()
		{
			// Rotates offset by the master's angle. For example, with cos 0 and sin 1, offset (10,
			// 0) puts the turret at the master's (x, y + 10).
			float c = Functions.Cos ( master.getAngle() );
			float s = Functions.Sin ( master.getAngle() );

			x = master.getX() + offset.X * c - offset.Y * s;
			y = master.getY() + offset.X * s + offset.Y * c;

			turretOperator.x = x;
			turretOperator.y = y;
			// Adding the delta rather than assigning keeps whatever angle the controller already
			// has and adds only the master's turn.
			turretOperator.Angle += master.getAngle() - prevMastersAngle;
			prevMastersAngle = master.getAngle();
		}

		protected void updateCollisionPosition ()
		{
			if ( collisions != null )
			{
				float c = Functions.Cos ( graphic.Degree );
				float s = Functions.Sin ( graphic.Degree );
				for ( int i = 0; i < collisions.Length; ++i )
				{
					collisions[i].CenterX = x + c * collisionOffset[i].X - s * collisionOffset[i].Y;
					collisions[i].CenterY = y + s * collisionOffset[i].X + c * collisionOffset[i].Y;
				}
			}
		}

		protected void updateGraphics ()
		{
			graphic.X = x;
			graphic.Y = y;
			graphic.pattern = flashFlag ? flashPattern : spritePattern;
		}

		
		private void drawRects ()
		{
			if ( collisions != null )
			{
				foreach ( var c in collisions )
				{
					Sprite.DrawRect ( c.Rect, Color.White );
				}
			}
		}

		public override ColType isCollisioned ( Collision c )
		{
			if ( deadFlag || !enableCollision || collisions == null )
				return ColType.NotCollisioned;

			foreach ( var collision in collisions )
			{
				// The first rectangle hit by a collision with positive power decides the result;
				// zero-power hits fall through and count as no collision.
				if ( collision.isCollisioned ( c ) && c.power > 0 )
				{
					// Inside the safe zone hits report NotDamaged and take no armour.
					if ( outOfSafezone != null && !outOfSafezone () )
					{
						return ColType.NotDamaged;
					}
					if ( previousFlash == false )
					{
						flashFlag = true;
					}
					armor -= c.power;
					if ( armor <= 0 )
					{
						onDestroyed ();
						return ColType.Collisioned;
					}
					return ColType.Damaged;
				}
			}
			
			return ColType.NotCollisioned;
		}

		/// <summary>
		/// Dying goes through Dispose, which sets deadFlag so later collisions are ignored, and
		/// disposes the turret controller.
		/// </summary>
		protected override void Die ()
		{
			Dispose ();
		}

		public void Dispose ()
		{
			deadFlag = true;

			turretOperator.Dispose ();
		}
	}
}
