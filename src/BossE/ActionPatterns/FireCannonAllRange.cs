/*
 * Turns the CenterCannon taken from ws through three angles, firing after each turn, while the
 * boss cruises among four points. The pattern ends when the cannon script is done.
 */
using SdlDotNet.Core;

using sample.MoveUtility;

namespace sample.BossE.ActionPatterns {
	class FireCannonAllRange : ActionBase, IActionObject {
		private CommandExecutor cannonProgram;

		public FireCannonAllRange() {
			EnemyBreakableGun cannon = ws.CenterCannon;
			var loopCount = 3;
			var interval = 20;

			cannonProgram = new CommandExecutor(loopCount);
			cannonProgram.Wait(45);
			// angle is declared inside the loop, so each closure keeps its own value of 0, 5 or
			// 10. Each turn is followed by FireNWay and a wait of 20.
			for (var i = 0; i < loopCount; i++) {
				var angle = new Angle(i * 5);
				cannonProgram.Command(() => cannon.RotateTo(0, angle, 180f))
					.Command(() => cannon.FireNWay(0, 36, new Angle(10f)))
					.Wait(interval);
			}
		}

		public void Init() {
			cannonProgram.Reset();
			mover.Destinations = new RandomCruiseMove(
				new System.Drawing.PointF[] {
					new System.Drawing.PointF(160, 400),
					new System.Drawing.PointF(320, 380),
					new System.Drawing.PointF(200, 360),
					new System.Drawing.PointF(280, 420)
				},
				new System.Drawing.Size(40, 40),
				new AccelMoverParameter(8.0f, 1.0f, 1.0f), int.MaxValue);
		}
		public bool Step() {
			mover.Update();
			cannonProgram.Update();
			return cannonProgram.Done;
		}
		/// <summary>
		/// On exit the mover is handed a random wander around (240, 380), so the boss keeps moving
		/// after the pattern ends.
		/// </summary>
		public void Terminate() {
			mover.Destinations = new RandomMove(
				new AccelMoverParameter(5.0f, 0.1f, 0.05f),
				new System.Drawing.PointF(240, 380),
				new System.Drawing.Size(32, 32));
		}
	}
}
