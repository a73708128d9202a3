namespace sample
{
	/// <summary>
	/// 横スクロールスタッフロール: the lines enter at the right edge of the view one after another,
	/// move left, and the roll dies once the last line has passed the left edge.
	/// </summary>
	class Staffroll : GameObject
	{
		const float SPEED = 2f;
		const float SPACING = 240f;
		const float CHAR_WIDTH = 8f;

		FloatingText[] lines;

		public Staffroll()
			: base(100)
		{
			string[] texts = { "versh", "ver.1.0.1", "(C) QUALANOR 2012-2013" };
			lines = new FloatingText[texts.Length];
			for (int i = 0; i < lines.Length; i++) {
				lines[i] = new FloatingText(sample.clipped.Right + i * SPACING, 240, texts[i], Align.left);
			}
			action = Scroll;
		}

		void Scroll()
		{
			foreach (FloatingText line in lines) {
				line.X -= SPEED;
			}
			FloatingText last = lines[lines.Length - 1];
			if (last.X + last.Text.Length * CHAR_WIDTH < sample.clipped.Left) {
				Die();
			}
		}

		protected override void Die()
		{
			foreach (FloatingText line in lines) {
				line.destroy();
			}
			deadFlag = true;
		}
	}
}
