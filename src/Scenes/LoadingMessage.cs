/*
 * Shows "Now loading" as eleven glyph sprites over a dark, half-transparent band; the Visible
 * setter switches all twelve sprites at once, and the constructor leaves them hidden.
 */
namespace sample.Scenes
{
	class LoadingMessage
	{
		Sprite[] message;
		Sprite back;
		bool visible;

		public LoadingMessage()
		{
			const string str = "Now loading";
			
			message = new Sprite[11];
			for (int i = 0; i < message.Length ;i++)
			{
				// The pattern index is the character code minus 32, so a space maps to pattern 0.
				message[i] = new Sprite(185 + i * 10, 240, 200, Sprite.Font01Gray, str[i] - 32);
			}

			back = new Sprite(240f, 240f, 199f, Sprite.WhitePlain, 0);
			back.Red = back.Green = back.Blue = 0;
			back.Alpha = 0.5f;
			back.magniX = 480;
			back.magniY = 32;

			Visible = false;
		}

		public void UpdateLocation()
		{
			for (int i = 0; i < message.Length;i++)
				message[i].X = sample.clipped.Left + 180 - 55 + i * 10;
		}

		public bool Visible
		{
			get { return this.visible; }
			set
			{
				this.visible = value; 
				foreach (var item in message)
					item.Visible = visible;
				back.Visible = visible;
			}
		}
	}
}
