namespace sample
{
	class DummyObject : GameObject
	{
		/// <summary>
		/// Priority -99999 (the first argument) sorts it after every live object; Die does nothing,
		/// so it can't be removed that way.
		/// </summary>
		public DummyObject()
			: base(-99999, 0)
		{
		}

		protected override void Die()
		{
		}
	}
}
