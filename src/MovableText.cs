/*
 * MovableText is floating text that moves by a fixed velocity each frame and removes itself after
 * a set lifetime. MovableBlinkText also switches between two colors and two alphas at a fixed
 * frame period.
 */
using System.Drawing;


namespace sample
{
	class MovableText : FloatingText
	{
		float vx, vy;
		int existCount;

		public MovableText( float x, float y, float vx, float vy, string text, Align align, Color c, int existTime )
			: base( x, y, text, align, c )
		{
			this.vx = vx;
			this.vy = vy;
			this.existCount = existTime;

			this.action = move;
		}

		protected void move()
		{
			x += vx;
			y += vy;
			updatePosition();
			// The post-decrement means existTime 0 dies on the first frame, and existTime 3 on the
			// fourth.
			if( existCount-- == 0 ) {
				Die();
			}
		}
	}

	class MovableBlinkText : MovableText
	{
		float[] alpha;
		Color[] c;

		int count;
		int blink;
		
		int interval;

		public MovableBlinkText( float x, float y, float vx, float vy, string text, Align align, Color c1, Color c2, float alpha1, float alpha2, int existTime, int interval )
			: base( x, y, vx, vy, text, align, c1, existTime )
		{
			this.alpha = new float[2] { alpha1, alpha2 };
			this.c = new Color[2] { c1, c2 };

			this.count = 0;
			this.blink = 0;
			this.interval = interval;

			// Reassigning action is needed because the move below hides, not overrides, the base
			// move.
			this.action = move;
		}

		protected new void move()
		{
			base.move();
			// count starts at 0 and toggles when it equals interval, so the switch happens every
			// interval+1 frames. Setting Color rebuilds every character sprite through the text
			// update.
			if( count++ == interval ) {
				count = 0;

				blink = ( blink + 1 ) % 2;
				Alpha = alpha[blink];
				Color = c[blink];
			}
		}
	}

}
