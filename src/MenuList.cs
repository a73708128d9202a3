/*
 * Shows a vertical menu of FloatingText items and marks the focused one by alpha: 1.0 when
 * focused, 0.5 otherwise. Each frame while active, moveFocus reads the up and down inputs to move
 * the focus, then succ runs; subclasses override succ to act on the focused item. Die destroys
 * every text along with the menu.
 */
namespace sample
{
	class MenuList : GameObject
	{
		protected FloatingText[] menuTexts;
		/// <summary>
		/// The setter dims the old item before storing the new index, so _focus must already be a
		/// valid index. Values outside lowerLimit..upperLimit wrap to the other end; for example,
		/// with limits 0..3, focus-- from 0 gives 3.
		/// </summary>
		protected int focus
		{
			set
			{
				menuTexts[_focus].Alpha = ALPHA_OF_UNFOCUSED;
				_focus = (value < lowerLimit ? upperLimit : (value > upperLimit ? lowerLimit : value));
				menuTexts[_focus].Alpha = ALPHA_OF_FOCUSED;
			}
			get
			{
				return _focus;
			}
		}
		private int _focus;

		private readonly int numItems;
		private int lowerLimit;
		private int upperLimit;

		protected bool isActive;

		private const float ALPHA_OF_UNFOCUSED = 0.5f;
		private const float ALPHA_OF_FOCUSED = 1.0f;

		/// <param name="numItems">管理する要素の数</param>
		/// <param name="lowerLimit">最小の添え字</param>
		/// <param name="upperLimit">最大の添え字</param>
		public MenuList(int numItems, int lowerLimit, int upperLimit, int priority)
			: base(priority)
		{
			action = FrameAct;
			this.numItems = numItems;
			menuTexts = new FloatingText[numItems];
			for (int i = 0; i < menuTexts.Length; i++)
			{
				menuTexts[i] = new FloatingText(0f, 0f, "", Align.center);
				menuTexts[i].Alpha = ALPHA_OF_UNFOCUSED;
			}
			this.lowerLimit = lowerLimit;
			this.upperLimit = upperLimit;
			// _focus is assigned first because the setter reads menuTexts[_focus]. Assigning
			// through focus then brightens the lowerLimit item.
			_focus = lowerLimit;
			focus = lowerLimit;

			isActive = true;
		}
		/// <summary>
		/// 毎フレームの処理
		/// </summary>
		protected void FrameAct()
		{
			if (isActive)
			{
				moveFocus();
				succ();
			}
		}
		/// <summary>
		/// フォーカスがどう移動するか制御する
		/// </summary>
		protected virtual void moveFocus()
		{
			// Moves once on the first pressed frame (value 1), then, after more than 30 held
			// frames, on every fifth: 31, 36, 41 and so on. Down is checked first, so it wins when
			// both are held.
			if (Input.inputState.Down == 1 ||
				(Input.inputState.Down > 30 && Input.inputState.Down % 5 == 1))
			{
				focus++;
			}
			else if (Input.inputState.Up == 1 ||
				(Input.inputState.Up > 30 && Input.inputState.Up % 5 == 1))
			{
				focus--;
			}
		}
		/// <summary>
		/// フォーカスがその位置にあったらどんな処理をするか制御する
		/// </summary>
		protected virtual void succ()
		{
		}
		/// <summary>
		/// このメニューをアクティブにする
		/// </summary>
		public void activate()
		{
			isActive = true;
		}

		protected override void Die()
		{
			foreach (FloatingText f in menuTexts) f.destroy();
			deadFlag = true;
		}
	}
}
