/*
 * Draws a string as one sprite per character from a font sheet. The sprite list is kept the same
 * length as the text, and sprites are repositioned whenever the text, position or alignment
 * changes. Property setters push color, alpha, depth and visibility to every sprite. The red font
 * sheet is chosen only for Color.Red; any other color uses the gray sheet tinted by the color's
 * channels. Action and draw are empty delegates, so the text moves only when a caller or subclass
 * changes it.
 */
using System.Drawing;

namespace sample
{
	using System;
	using System.Collections.Generic;

	class FloatingText : GameObject
	{
		const float charWidth = 8;
		const float charHeight = 20;
		string text;
		Align align;

		LinkedList<Sprite> graphics;

		Sprite.SpritePattern spritePattern;
		Color col;
		float alpha;

		bool isVisible = true;
		float z = 200;

		public string Text { get { return text; } set { updateText( value ); } }
		public Color Color { get { return col; } set { setColor( value ); } }
		public float X { get { return x; } set { x = value; updatePosition(); } }
		public float Y { get { return y; } set { y = value; updatePosition(); } }
		/// <summary>
		/// Sprites sit at y minus half the character height, so CenterY reads their vertical centre
		/// and setting it shifts y back by 10.
		/// </summary>
		public float CenterY { get { return y - charHeight / 2; } set { Y = value + charHeight / 2; } }
		public float Z { get { return z; } set { z = value; foreach( Sprite g in graphics ) g.Z = z; } }
		public Align Align { get { return align; } set { align = value; updatePosition(); } }
		public bool IsVisible { get { return isVisible; } set { setVisiblity( value ); } }
		/// <summary>
		/// Alpha is clamped to the range 0..1 before being applied to each sprite.
		/// </summary>
		public float Alpha { get { return alpha; } set { alpha = ( value < 0f )? 0f : ( value > 1f )? 1f : value; foreach( Sprite g in graphics ) g.Alpha = alpha; } }
		public FloatingText( float x, float y, string text, Align align, Color col )
			: base( 0, 0 )
		{
			this.x = x;
			this.y = y;
			this.text = text;
			this.align = align;
			this.col = col;
			// System.Drawing.Color equality also compares named-color state, so a red built from
			// ARGB values does not match Color.Red here.
			this.spritePattern = ( col == Color.Red )? Sprite.Font01Red : Sprite.Font01Gray;
			this.graphics = new LinkedList<Sprite>();

			Alpha = 1.0f;
			updateText( text );
			updatePosition();

			this.action = () => {};
			this.onDraw = () => {};
		}

		public FloatingText( float x, float y, string text, Align align )
			: this( x, y, text, align, Color.White )
		{
		}

		private void updateText( string newText )
		{
			this.text = newText;

			// Grows or shrinks the sprite list to the text length. Removed sprites are disposed so
			// they stop drawing.
			while( graphics.Count < text.Length ) {
				graphics.AddLast( new Sprite( 0, 0, z, spritePattern, 0, false ) );
			}
			while( graphics.Count > text.Length ) {
				graphics.Last.Value.Dispose();
				graphics.RemoveLast();
			}
			int i = 0;
			foreach( Sprite g in graphics ) {
				// The character code minus 32 selects the font frame, so a space is frame 0 and
				// 'A' (65) is frame 33.
				g.pattern = text[i] - 32;
				g.Pattern = spritePattern;
				g.Alpha = Alpha;
				g.Red = col.R / 255.0f;
				g.Blue = col.B / 255.0f;
				g.Green = col.G / 255.0f;
				i++;
			}
			updatePosition();
		}

		private void setColor( Color c ) 
		{
			col = c;
			spritePattern = ( col == Color.Red )? Sprite.Font01Red : Sprite.Font01Gray;
			updateText( text );
		}

		protected void updatePosition()
		{
			int i = 0;
			switch( align ) {
				case Align.left:
					foreach( Sprite g in graphics ) {
						// Left alignment places the first character's centre at x+4 and each
						// following one 8 further right.
						g.X = x + charWidth * ( 0.5f + i );
						g.Y = y - charHeight / 2;
						i++;
					}
					break;
				case Align.right:
					foreach( Sprite g in graphics ) {
						// Right alignment ends the text at x: the last character's centre is x-4.
						g.X = x - charWidth * ( -0.5f + text.Length - i );
						g.Y = y - charHeight / 2;
						i++;
					}
					break;
				case Align.center:
					foreach( Sprite g in graphics ) {
						// Centre alignment spreads the characters around x. Example: with 4
						// characters the centres are at x-12, x-4, x+4 and x+12.
						g.X = x + charWidth * ( 0.5f + i - text.Length / 2f );
						g.Y = y - charHeight / 2;
						i++;
					}
					break;
				default:
					break;
			}
		}

		private void setVisiblity( bool flag )
		{
			isVisible = flag;
			foreach( Sprite g in graphics ) {
				g.Visible = isVisible;
			}
		}

		protected override void Die()
		{
			// The flag makes Die safe to call twice; sprites are disposed only the first time.
			if( !deadFlag ) {
				foreach( Sprite g in graphics ) {
					g.Dispose();
				}
				graphics.Clear();
				deadFlag = true;
			}
		}

		public void destroy()
		{
			Die();
		}
	}

}
