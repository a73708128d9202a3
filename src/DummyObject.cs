namespace sample
{
	class DummyObject : GameObject
	{
		/// <summary>
		/// Placed far off in the first argument so it never interacts; Die does nothing, so it
		/// can't be removed that way.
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
