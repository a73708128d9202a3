/*
 * Gives bosses a shared damage path. A hit counts only while the boss is alive and has armor left.
 * An invincible boss reports NotDamaged without calling OnHit. Otherwise OnHit runs before the
 * hit's power is subtracted, and armor reaching zero calls onDestroyed. Subclasses supply the
 * collision group or override IsHit.
 */
using System.Drawing;
using static sample.sample;

namespace sample
{
	abstract class Boss : Enemy
	{
		protected CollisionGroup collisions;
		
		protected bool invincible = false;

		protected Actions.ActionManager actionManager;
		protected MoveUtility.AccelMoveHelper mover;
		protected Rectangle randomMoveArea;

		protected readonly float initialArmor;

		public Boss ( float initialArmor )
			: base ( 300, 0 )
		{
			this.initialArmor = initialArmor;
			armor = initialArmor;

			this.afterDraw = () => { };
		}

		protected void SetRandomMoveArea ( Point center, Size size )
		{
			// Builds a rectangle centred on center; for example, center (240, 200) with size (100,
			// 60) gives left 190 and top 170.
			randomMoveArea = new Rectangle (
				center.X - size.Width / 2, center.Y - size.Height / 2,
				size.Width, size.Height
				);
		}

		public override ColType isCollisioned ( Collision c )
		{
			if ( IsHit ( c ) && deadFlag == false && armor > 0 )
			{
				if ( invincible )
					return ColType.NotDamaged;

				OnHit ();

				armor -= c.power;
				if ( armor <= 0.0f )
				{
					onDestroyed ();
					return ColType.Collisioned;
				}
				return ColType.Damaged;
			}
			return ColType.NotCollisioned;
		}

		protected virtual void OnHit ()
		{
		}

		protected virtual bool IsHit ( Collision c )
		{
			return collisions.IsCollisioned ( c );
		}

		Sprite armorIndicator;
		/// <summary>
		/// Calls to this method are dropped unless DEBUGINFO is defined, so armorIndicator can stay
		/// null, which is why Die checks it. The bar height is 420 scaled by the remaining armor
		/// fraction; half armor gives height 210 and Y 135.
		/// </summary>
		[System.Diagnostics.Conditional( "DEBUGINFO" )]
		protected virtual void SetupArmorIndicator ()
		{
			armorIndicator = new Sprite ( clipped.Left + 10, 30 + 420.0f * armor / initialArmor / 2, 199,
				Sprite.WhitePlain, 0, 0.0f, 0.5f, AlphaOptions.addition,
				8.0f, 420.0f * armor / initialArmor );
		}

		[System.Diagnostics.Conditional( "DEBUGINFO" )]
		protected virtual void DrawDebugInfo ()
		{
			armorIndicator.X = clipped.Left + 10;
			armorIndicator.Y = 30 + 420.0f * armor / initialArmor / 2;
			armorIndicator.magniY = 420.0f * armor / initialArmor;
		}


		protected override void Die ()
		{
			deadFlag = true;
			if ( armorIndicator != null )
				armorIndicator.Dispose ();
		}


		public abstract class ActBase<T> : IActionObject where T : Boss
		{
			/// <summary>
			/// This field is static per closed type T, so every action of one ActBase&lt;T&gt;
			/// shares the boss passed to setMaster, which must be called before any action uses it.
			/// </summary>
			protected static T boss;

			public static void setMaster ( T boss )
			{
				ActBase<T>.boss = boss;
			}

			public abstract void Init ();
			public abstract bool Step ();
			public abstract void Terminate ();
		}
	}
}
