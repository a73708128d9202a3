/*
 * Builds a boss's visual parts (body, two folded wing sets, an unfolded wing set and two
 * additive-blended exhaust sprites) and keeps them at the base location, angle and depth that
 * Update receives each frame. UnfoldWings starts the folded wings unfolding and, only once,
 * schedules a command that shows the unfolded wings and then starts the wing exhaust. Ignite shows
 * the main exhaust. Hit and Destroy forward to the parts.
 */
using System.Drawing;
using sample.Actions;

namespace sample.BossE.Appearance
{
	class Assembled
	{
		GameObjectAppearance body;
		GameObjectAppearance exhaust;
		GameObjectAppearance wingExhaust;
		SpriteAnimation exhaustAnimation;
		SpriteAnimation wingExhaustAnimation;
		FoldedWings innerWings;
		FoldedWings outerWings;
		UnfoldedWings unfoldedWings;
		/// <summary>
		/// Null until UnfoldWings is first called, and Update advances it only after that.
		/// </summary>
		CommandExecutor unfoldedWingChanger;
		/// <summary>
		/// Used as the unfold duration for both folded wing sets and, minus one (14), as the reveal
		/// command's second argument.
		/// </summary>
		const int unfoldTime = 15;

		public Assembled(PointF baseLocation, Angle baseAngle, float z)
		{
			body = new GameObjectAppearance(new Sprite(baseLocation.X, baseLocation.Y, z, Sprite.BossE, 0, true), new PointF(), new Angle(0), 0, 1);
			body.Update(baseLocation, baseAngle, z);

			innerWings = new FoldedWings(unfoldTime, 30, new PointF(-13, 15), new PointF(-22, 2), 2, 4, 6, 8, 1);
			innerWings.Update(baseLocation, baseAngle, z);

			outerWings = new FoldedWings(unfoldTime, 60, new PointF(-7, 21), new PointF(-28, 2), 10, 12, 14, 16, 3);
			outerWings.Update(baseLocation, baseAngle, z);

			unfoldedWings = new UnfoldedWings();
			unfoldedWings.Update(baseLocation, baseAngle, z);

			exhaust = new GameObjectAppearance(new Sprite(0, 0, 0, Sprite.BossE, 26, 0, 1, AlphaOptions.addition), 
				new PointF(-78, 0), new Angle(0), 0, 0);
			// Both exhaust sprites start hidden until Ignite or the unfold command makes them
			// visible.
			exhaust.Visible = false;
			exhaustAnimation = new SpriteAnimation(26, 2, 1, 2);

			wingExhaust = new GameObjectAppearance(new Sprite(0, 0, 0, Sprite.BossEExhaust, 0, 0, 1, AlphaOptions.addition), 
				new PointF(-48, 0), new Angle(0), -2, 0);
			wingExhaust.Visible = false;
			wingExhaustAnimation = new SpriteAnimation(0, 3, 1, 1);
		}

		public void Hit()
		{
			body.Hit();
			innerWings.Hit();
			outerWings.Hit();
			unfoldedWings.Hit();
		}

		public void Update(PointF baseLocation, Angle baseAngle, float baseZ)
		{
			body.Update(baseLocation, baseAngle, baseZ);
			innerWings.Update(baseLocation, baseAngle, baseZ);
			outerWings.Update(baseLocation, baseAngle, baseZ);
			unfoldedWings.Update(baseLocation, baseAngle, baseZ);
			if (unfoldedWingChanger != null)
			{
				unfoldedWingChanger.Update();
			}
			exhaust.Update(baseLocation, baseAngle, baseZ);
			// Pattern is copied from the animation every frame, so the sprite shows the
			// animation's current frame.
			exhaust.Pattern = exhaustAnimation.Current;
			wingExhaust.Update(baseLocation, baseAngle, baseZ);
			wingExhaust.Pattern = wingExhaustAnimation.Current;
		}

		public void Destroy()
		{
			body.Destroy();
			innerWings.Destroy();
			outerWings.Destroy();
			unfoldedWings.Destroy();
			exhaust.Destroy();
			wingExhaust.Destroy();
			exhaustAnimation.Destroy();
			wingExhaustAnimation.Destroy();
		}

		public void UnfoldWings()
		{
			innerWings.Unfold();
			outerWings.Unfold();
			// The null check stops repeated calls from rebuilding or restarting the reveal
			// sequence.
			if (unfoldedWingChanger == null)
			{
				unfoldedWingChanger = new CommandExecutor(1, unfoldTime - 1)
					.Command(() => { unfoldedWings.Visible = true; })
					.Wait(30)
					.Command(() => { wingExhaust.Visible = true; wingExhaustAnimation.AnimateRepeat(0); });
			}
		}

		public void Ignite()
		{
			exhaust.Visible = true;
			exhaustAnimation.AnimateRepeat(0);
		}
	}
}
