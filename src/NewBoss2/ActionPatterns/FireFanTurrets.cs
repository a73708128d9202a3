/*
 * The turrets sweep fans of shots toward the player while the boss cruises around (200, 400) and
 * (280, 400). Init restarts the script, and Step reports done when the script ends.
 */
using System.Drawing;
using sample.MoveUtility;

namespace sample.NewBoss2.ActionPatterns {
	class FireFanTurrets : ActionBase, IActionObject {
		CommandExecutor turretProgram;
		public FireFanTurrets() {
			this.turretProgram = new CommandExecutor(1);
			// Waits only on turret 1's mode, then pauses 30 frames and turns both turrets back to
			// 270.
			this.turretProgram.Command(() => ws.Turrets[0].FireFanNWay(0, MyShip.point, 7, new Angle(20), 8, 1.0f, false))
				.Command(() => ws.Turrets[1].FireFanNWay(50, MyShip.point, 8, new Angle(17.5f), 8, 1.0f, true))
				.WaitUntil(() => ws.Turrets[1].CurrentMode == EnemyBreakableGun.Mode.NoCommands)
				.Wait(30)
				.Command(() => ws.Turrets[0].RotateTo(0, new Angle(270), 1.0f))
				.Command(() => ws.Turrets[1].RotateTo(0, new Angle(270), 1.0f))
				.Wait(30);
		}
		public void Init() {
			turretProgram.Reset();
			mover.Destinations = new global::sample.MoveUtility.RandomCruiseMove(new[] { new PointF(200, 400), new PointF(280, 400) }, new Size(32, 32), new AccelMoverParameter(1.0f, 0.02f, 0.05f), int.MaxValue);
		}
		public bool Step() {
			mover.Update();
			this.turretProgram.Update();
			return this.turretProgram.Done;
		}
		public void Terminate() { }
	}
}
