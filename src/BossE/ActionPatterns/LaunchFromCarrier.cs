/*
 * Moves the boss along its current X to y = 200 and then y = 760, runs ignite on the 181st Step
 * and changeZOrder on the 201st, and switches state once the movement finishes.
 */
using sample.MoveUtility;
using System;
using System.Drawing;

namespace sample.BossE.ActionPatterns
{
	class LaunchFromCarrier : ActionBase, IActionObject
	{
		CommandExecutor zOrderChanger;
		CommandExecutor igniter;

		public LaunchFromCarrier(Action changeZOrder, Action ignite)
		{
			this.zOrderChanger = new CommandExecutor(1, 200);
			zOrderChanger.Command(changeZOrder);

			this.igniter = new CommandExecutor(1, 180);
			igniter.Command(ignite);
		}

		public void Init()
		{
			mover.Destinations = new RandomCruiseMove(
				new PointF[] { new PointF(mover.Location.X, 200f), new PointF(mover.Location.X, 760f) },
				new Size(0, 0),
				new AccelMoverParameter(5f, 0.01f, 0.01f),
				1);
		}

		public bool Step()
		{
			mover.Update();

			igniter.Update();

			zOrderChanger.Update();

			if (mover.AllMoveDone)
			{
				transitToNextState();
			}

			// Always false; leaving this pattern goes through transitToNextState instead.
			return false;
		}

		public void Terminate()
		{
		}
	}
}
