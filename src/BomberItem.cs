/*
 * A bomb pickup that drifts down one unit per frame on a sine path whose swing widens as it falls,
 * while its centre line slides toward x=240. Move is the per-frame action: it animates the sprite,
 * and on touching the player ship it plays a sound, adds one bomb and dies. It also dies after
 * leaving the bottom edge. Draw only copies the position to the sprite.
 */
using System.Drawing;

using Tao.OpenGl;


namespace sample
{
	/// <summary>
	/// Xɂ܂悤ȃANVi
	/// </summary>
	class BomberItem : GameObject
	{
		const float VY = -1f;
		const int INTERVAL = 2;
		const float Z = 40f;
		const int WIDTH = 32;
		const int HEIGHT = 32;

		Sprite sprite;
		colRectangle colRect;
		int counter;
		float baseX;
		readonly float ax;

		public BomberItem( float x, float y ) : base( 0, 0, new SizeF( WIDTH, HEIGHT ) )
		{
			this.baseX = this.x = x;
			// Horizontal drift per frame so that baseX reaches 240 when y reaches 0 (y falls by 1
			// per frame). Example: x=120, y=480 gives ax=0.25, and after 480 frames baseX is 240.
			ax = ( 480 - 240 - this.baseX ) / y;
			this.y = y;
			sprite = new Sprite( x, y, Z, Sprite.BombItem, 0 );
			colRect = new colRectangle( new RectangleF( 0, 0, WIDTH, HEIGHT ) );

			action = Move;
			onDraw = this.Draw;
		}

		void Move()
		{
			y += VY;
			// The swing amplitude is 0.8*(480-y)/2. It is 0 at y=480 and grows to 192 at y=0.
			x = baseX + 0.8f * ( ( 480 - y ) / 2 ) * Functions.Sin( 2 * y );
			baseX += ax;
			if ( counter == INTERVAL ) {
				counter = 0;
				sprite.pattern++;
			}
			counter++;

			CheckCollision();

			if ( y < -WIDTH ) {
				Die();
			}
		}

		private void CheckCollision()
		{
			UpdateCollision();
			if ( MyShip.isCollisioned( colRect ) ) {
				SoundManager.PlaySE( SoundManager.SEType.PowItem1 );
				MyShip.BombNum++;
				Die();
			}
		}

		private void UpdateCollision()
		{
			colRect.CenterX = x;
			colRect.CenterY = y;
		}

		private void Draw()
		{
			sprite.X = x;
			sprite.Y = y;
		}

		protected override void Die()
		{
			deadFlag = true;
			sprite.Dispose();
		}

	}
}
