/*
 * Scrolls a cloud texture as two sprites stacked 510 units apart, wrapping a counter every 512 so
 * that the pair repeats. The scroll speed eases toward a target set by ChangeScrollSpeed.
 */
using System;

namespace sample
{
	class Cloud : GameObject
	{
		private float scrollSpeed = 2.0f;
		private float nextScrollSpeed = 2.0f;

		private float scrollAcceleration = 1.0f;

		private float z;
		private const int N_LAYER = 1;

		private float[] counter;

		private Sprite[] graphics;

		public Cloud ( float z )
			: base ( -100, 0 )
		{
			counter = new float[N_LAYER];
			for ( int i = 0; i < N_LAYER; i++ )
			{
				counter[i] = 0.0f;
			}
			this.z = z;

			graphics = new Sprite[2]
				{
				new Sprite(240.0f, 256.0f, z, Sprite.Cloud, 0),
				new Sprite(240.0f, 256.0f + 512.0f - 2.0f, z, Sprite.Cloud, 0)
				};

			graphics[0].HasShadow = false;
			graphics[1].HasShadow = false;

			action = Update;
			onDraw = Draw;
		}

		private void Update ()
		{
			for ( int i = 0; i < N_LAYER; i++ )
			{
				counter[i] += scrollSpeed * ( i + 1 );
				// The remainder keeps the counter between 0 and 512. Layer i scrolls at (i + 1)
				// times the speed, and there is one layer here.
				counter[i] %= 512.0f;
			}
			if ( scrollSpeed != nextScrollSpeed )
			{
				// Steps by scrollAcceleration each frame and snaps on arrival; scrollAcceleration must
				// point toward the target speed or it never arrives.
				scrollSpeed += scrollAcceleration;
				if ( Math.Abs(nextScrollSpeed - scrollSpeed) <= Math.Abs(scrollAcceleration) )
				{
					scrollSpeed = nextScrollSpeed;
				}
			}
		}

		public void ChangeScrollSpeed ( float next, float additionPerFrame )
		{
			this.nextScrollSpeed = next;
			this.scrollAcceleration = additionPerFrame;
		}

		private void Draw ()
		{
			for ( int i = 0; i < N_LAYER; i++ )
			{
				//描画位置更新
				graphics[0].Y = -counter[i] + 256.0f;
				graphics[1].Y = -counter[i] + 512.0f + 256.0f - 2.0f;
			}
		}

		protected override void Die ()
		{
			deadFlag = true;

			graphics[0].Dispose ();
			graphics[1].Dispose ();
		}
	}
}
