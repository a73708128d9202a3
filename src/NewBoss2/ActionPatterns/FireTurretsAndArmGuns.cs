/*
 * Both turrets track the player for 45 frames, then stop and fire repeatedly, while the boss
 * follows the player's x near (240, 420). The arms swing out to 250 and 290 and fire at the player
 * once after 60 frames. Terminate swings the arms back to 270.
 */
using System.Drawing;
using sample.MoveUtility;

namespace sample.NewBoss2.ActionPatterns {
	class FireTurretsAndArmGuns : ActionBase, IActionObject {
		CommandExecutor turretProgram,armProgram;
		public FireTurretsAndArmGuns() {
			this.turretProgram = new CommandExecutor(3);
			this.turretProgram.Command(() => {
				ws.Turrets[0].RotateToTarget(0, () => MyShip.PlayerShip, 1.0f, new Angle(0));
				ws.Turrets[1].RotateToTarget(0, () => MyShip.PlayerShip, 1.0f, new Angle(0));
			}).Wait(45)
			.Command(() => {
				ws.Turrets[0].RotateStop(0);
				ws.Turrets[1].RotateStop(0);
				ws.Turrets[0].FireRepeatedly(0, 10, 4);
				ws.Turrets[1].FireRepeatedly(0, 10, 4);
			}).Wait(90);
			this.armProgram = new CommandExecutor(0);
			this.armProgram.Wait(60)
			.Command(() => {
				ws.Arms[0].FireToPlayer(0, new Angle(0));
				ws.Arms[1].FireToPlayer(0, new Angle(0));
			});
		}
		public void Init() {
			ws.Arms[0].RotateTo(new Angle(250), 0.5f);
			ws.Arms[1].RotateTo(new Angle(290), 0.5f);
			this.turretProgram.Reset();
			this.armProgram.Reset();
			mover.Destinations = new PlayerXTraceMove(new AccelMoverParameter(1.0f, 0.02f, 0.05f), new PointF(240, 420), new Size(240, 32));
		}
		public bool Step() {
			mover.Update();
			this.turretProgram.Update();
			this.armProgram.Update();
			// Only the turret script decides when this ends. The arm script's 60-frame wait is
			// shorter than the turret script's 45 + 90.
			return this.turretProgram.Done;
		}
		public void Terminate() {
			ws.Arms[0].RotateTo(new Angle(270), 0.5f);
			ws.Arms[1].RotateTo(new Angle(270), 0.5f);
		}
	}
}
