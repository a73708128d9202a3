/*
 * Runs a one-pass attack script for a boss: it moves the boss between x = 160 and x = 320 at y =
 * 400 while turning CenterCannon, and later CenterCannon2, in ten-degree steps and firing bursts,
 * then hands the mover a random drift around (240, 400). Step advances mover and script once per
 * frame and reports true once the script has run its last command.
 */
using sample.Boss5.WeaponSystems;
using sample.MoveUtility;
using System.Drawing;

namespace sample.BossE.ActionPatterns
{
	class FireCannonRevolving : ActionBase, IActionObject
	{
		CommandExecutor attackProgram;

		public FireCannonRevolving()
		{
			// Loop count 1, so Done turns true after the final command.
			this.attackProgram = new CommandExecutor(1)
				.Command(() =>
						 {
							 SetMoveDestination(new PointF(160f, 400f));
							 ws.CenterCannon.RotateTo(0, new Angle(20f), 180f);
						 })
				 .WaitUntil(() => mover.AllMoveDone)
				 .Command(() =>
				 {
					 SetMoveDestination(new PointF(320f, 400f));

					 for (int i = 0; i < 22; ++i)
					 {
						 ws.CenterCannon.Rotate(i, -10f);
					 }
					 ws.CenterCannon.FireRepeatedly(0, 21, 1);
				 })
				 .WaitUntil(() => mover.AllMoveDone)
				 .Command(() =>
				 {
					 SetMoveDestination(new PointF(160f, 400f));

					 for (int i = 0; i < 22; ++i)
					 {
						 ws.CenterCannon.Rotate(i, 10f);
					 }
					 ws.CenterCannon.FireRepeatedly(0, 21, 1);
				 })
				 .Command(() =>
				 {
					 ws.CenterCannon2.RotateTo(0, new Angle(160f), 180f);
				 })
				 .WaitUntil(() => mover.AllMoveDone)
				 .Command(() =>
				 {
					 SetMoveDestination(new PointF(320f, 400f));

					 for (int i = 0; i < 22; ++i)
					 {
						 ws.CenterCannon.Rotate(i, -10f);
						 ws.CenterCannon2.Rotate(i, 10f);
					 }
					 ws.CenterCannon.FireRepeatedly(0, 21, 1);
					 ws.CenterCannon2.FireRepeatedly(0, 21, 1);
				 })
				 .WaitUntil(() => mover.AllMoveDone)
				 .Command(() =>
				 {
					 mover.Destinations = new RandomMove(
						 new AccelMoverParameter(2f, 0.1f, 0.1f),
						 new PointF(240f, 400f),
						 new Size(128, 64));
				 });
		}

		/// <summary>
		/// Replaces the mover's destinations with a single-point cruise; the script then waits on
		/// mover.AllMoveDone.
		/// </summary>
		private void SetMoveDestination(PointF destination)
		{
			mover.Destinations = new RandomCruiseMove(
				new PointF[] { destination },
				new Size(32, 32),
				new AccelMoverParameter(4, 4, 1),
				1);
		}

		public void Init()
		{
			attackProgram.Reset();
		}

		public bool Step()
		{
			mover.Update();
			attackProgram.Update();

			return attackProgram.Done;
		}

		public void Terminate()
		{
		}
	}
}
