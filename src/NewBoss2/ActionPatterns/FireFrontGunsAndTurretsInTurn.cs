/*
 * Runs two CommandExecutor scripts side by side, one firing both turrets and one firing both front
 * guns, while the boss cruises between two points and its turrets track the player ship. Step
 * reports done only when both scripts are done, so the endless cruise never ends the action
 * itself.
 */
using System.Drawing;

using sample;
using sample.MoveUtility;

namespace sample.NewBoss2.ActionPatterns {
	class FireFrontGunsAndTurretsInTurn : ActionBase, IActionObject {
		CommandExecutor turretProgram;
		CommandExecutor gunProgram;

		#region IActionObject メンバ

		public void Init() {
            turretProgram = new CommandExecutor(3, 110);
            turretProgram.Command(() => {
                    ws.Turrets[0].FireRepeatedly(0, 4, 5);
                    ws.Turrets[1].FireRepeatedly(0, 4, 5);
                })
                .Wait(100);

            gunProgram = new CommandExecutor(3, 60);
            gunProgram.Command(() => {
                    // Four groups spaced 8 apart in the first Fire argument; each group fires
                    // indices 0, 1 and 2 at 0, 3 and 6 past the group start, on both front guns.
                    for (int j = 0; j < 4; j++) {
                        int o = j * 8;
                        ws.FrontGuns[0].Fire(o + 0, 0);
                        ws.FrontGuns[0].Fire(o + 3, 1);
                        ws.FrontGuns[0].Fire(o + 6, 2);
                        ws.FrontGuns[1].Fire(o + 0, 0);
                        ws.FrontGuns[1].Fire(o + 3, 1);
                        ws.FrontGuns[1].Fire(o + 6, 2);
                    }
                })
                .Wait(100);

			mover.Destinations = new RandomCruiseMove(new PointF[]{
				new PointF(200, 400),
				new PointF(280, 430),
			}, new Size(64, 32), new AccelMoverParameter(1.0f, 0.02f, 0.05f), int.MaxValue);
            ws.Turrets[0].RotateToTarget(0, () => MyShip.PlayerShip, 1, new Angle(0));
            ws.Turrets[1].RotateToTarget(0, () => MyShip.PlayerShip, 1, new Angle(0));
		}

		public bool Step() {
			mover.Update();
			gunProgram.Update();
			turretProgram.Update();
			return gunProgram.Done && turretProgram.Done;
		}

		public void Terminate() {
		}

		#endregion
	}
}
