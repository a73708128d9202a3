/*
 * A fragment of the player ship thrown in a given direction. It gets a random scale, spin and
 * starting speed, and its blue-tinted gray sprite spins and animates. Each frame a small vector
 * along the throw direction is added to its velocity. It carries a 32x32 collision box with power
 * 15. It dies on leaving the 480x480 field by more than 16 units, or on touching any enemy,
 * whether or not that enemy takes damage.
 */
using System.Drawing;

namespace sample
{
	/// <summary>
	/// VbvЂЂ΂Lςї񂭂
	/// </summary>
	class MyShipShard : GameObject
	{
		const float power = 15f;

		// ͕
		Sprite graphic;
		SpriteAnimation animation;
		colRectangle collision;
		float omega; // ]x
		PointF vector; // ړop[^
		SizeF brake; // y

		public MyShipShard( PointF location, Angle direction )
			: base( 100, 0 )
		{
			x = location.X;
			y = location.Y;

			graphic = new Sprite( location.X, location.Y, 45, Sprite.GraySplinter1, 0, true );
			// Random scale in hundredths, starting from 0.75.
			graphic.magniX = graphic.magniY = Functions.rand( 75, 100 ) / 100.0f;
			graphic.Degree = Functions.rand( 360 );
			graphic.Red = 0.5f;
			graphic.Green = 0.5f;
			graphic.Blue = 1.0f;
			animation = new SpriteAnimation( 0, 8, 1, 3 );
			animation.AnimateRepeat( 0 );


			// pIȉ]x
			omega = Functions.rand( -80, 81 ) / 10f;
			// ړop[^vZ
			float len = Functions.rand( 75, 100 ) / 10.0f;
			vector = new PointF( Functions.Cos( direction.Value ) * len, Functions.Sin( direction.Value ) * len );
			// The brake points the same way as vector, so each frame the speed grows by 0.039.
			// Example: a starting speed of 8.0 becomes 11.9 after 100 frames.
			brake = new SizeF( Functions.Cos( direction.Value ) * 0.039f, Functions.Sin( direction.Value ) * 0.039f );

			collision = new colRectangle( new RectangleF( 0, 0, 32f, 32f ), power );

			action = Step;
		}

		/// <summary>
		/// 񂹂񂽂
		/// </summary>
		void Step()
		{
			// ړ vector + brake
			x += vector.X;
			y += vector.Y;
			vector += brake;

			// Xvbgŕ`̓sʒu
			UpdateSprite();

			// ItXV
			UpdateCollision();

			// ʊO Ȃ
			if( x < -16 || x > 480 + 16 || y < -16 || y > 480 + 16 ) {
				Die();
			}
		}

		private void UpdateSprite()
		{
			// ͕̓sʒu
			graphic.X = x;
			graphic.Y = y;

			// 
			graphic.Degree += omega;
			graphic.pattern = animation.Current;
		}

		/// <summary>
		/// Rύ
		/// </summary>
		private void UpdateCollision()
		{
			// ItXV
			collision.CenterX = x;
			collision.CenterY = y;

			// G Ƃ
			ColType r;
			foreach( Enemy e in Enemy.enemies ) {
				r = e.isCollisioned( collision );
				// Any hit on an enemy, damaging or not, ends the shard, and the loop stops at the
				// first one.
				if( r == ColType.Damaged || r == ColType.NotDamaged ) {
					Die();
					break;
				}
			}
		}

		protected override void Die()
		{
			deadFlag = true;
			graphic.Dispose();
			// Both the sprite and the animation are released, since each holds its own resources.
			animation.Destroy();
		}

	}

}
