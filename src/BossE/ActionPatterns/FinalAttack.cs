/*
 * Runs the boss's final attack by driving two cannons and four sub-guns through scripted
 * CommandExecutor programs while the boss wanders at random. The constructor builds every program
 * up front, and Init fires the first cannon volley and sets up aiming and movement. Each Step then
 * advances the mover and the cannon and sub-gun programs once. The cannon programs wait for each
 * cannon to report NoCommands before queueing the next fan, so fans chain one after another
 * without overlapping.
 */
using System.Drawing;

namespace sample.BossE.ActionPatterns
{
	/// <summary>
	/// 最終攻撃。キャノン2門と、砲台4門で攻撃する。
	/// </summary>
	class FinalAttack : ActionBase, IActionObject
	{
		/// <summary>
		/// One program per cannon; the last FireFanNWay flag alternates between successive fans and
		/// is the opposite on the two cannons.
		/// </summary>
		private CommandExecutor[] cannonPrograms;
		private CommandExecutor centerGunProgram;
		private CommandExecutor[] subGunsProgram;

		public FinalAttack()
		{
			cannonPrograms = new CommandExecutor[2];
			CommandExecutor ce = new CommandExecutor(0);
			int fireInterval = 3;
			// The first WaitUntil holds this program until the opening volley fired in Init has
			// finished.
			ce.WaitUntil(() => ws.CenterCannon.CurrentMode == EnemyBreakableGun.Mode.NoCommands).
				Command(() => ws.CenterCannon.FireFanNWay(0, MyShip.point, 12, new Angle(15), fireInterval, 180, true)).
				WaitUntil(() => ws.CenterCannon.CurrentMode == EnemyBreakableGun.Mode.NoCommands).
				Command(() => ws.CenterCannon.FireFanNWay(0, MyShip.point, 11, new Angle(15), fireInterval, 180, false));
			cannonPrograms[0] = ce;
			ce = new CommandExecutor(0);
			ce.WaitUntil(() => ws.CenterCannon2.CurrentMode == EnemyBreakableGun.Mode.NoCommands).
				Command(() => ws.CenterCannon2.FireFanNWay(0, MyShip.point, 12, new Angle(15), fireInterval, 180, false)).
				WaitUntil(() => ws.CenterCannon2.CurrentMode == EnemyBreakableGun.Mode.NoCommands).
				Command(() => ws.CenterCannon2.FireFanNWay(0, MyShip.point, 11, new Angle(15), fireInterval, 180, true));
			cannonPrograms[1] = ce;
			
			centerGunProgram = new CommandExecutor(0).
				Command(() => ws.CenterGun.Fire(0)).
				Wait(5);

			subGunsProgram = new CommandExecutor[4];
			Angle intervalAngle = new Angle(40);
			for (int i = 0; i < subGunsProgram.Length; i++)
			{
				// gun, angleDiff and numShots are declared inside the loop body, so each gun's
				// lambdas capture their own values rather than sharing the loop variable.
				EnemyBreakableGun gun = ws.SubGuns[i];
				// The second argument is 0 for guns 0 and 1 and 70 for guns 2 and 3.
				ce = new CommandExecutor(0, (i < 2 ? 0 : 70));
				ce.Command(() => gun.RotateTo(0, new Angle(90), 180)).Wait(10);
				// Guns 0 and 3 turn +10 per shot and guns 1 and 2 turn -10; the first pair fires
				// 2-way and the second pair 4-way.
				int angleDiff = (i == 0 || i == 3 ? 10 : -10);
				int numShots = (i < 2 ? 2 : 4);
				// After rotating to 90, each gun runs 30 rounds of rotate, fire and Wait(18),
				// turning 300 in all; the full script waits 10 + 30×18 + 30 = 580.
				for (int fireCount = 0; fireCount < 30; fireCount++)
					ce.Command(() => gun.Rotate(0, angleDiff)).
					   Command(() => gun.FireNWay(0, numShots, intervalAngle)).
					   Wait(18);
				ce.Wait(30);
				subGunsProgram[i] = ce;
			}
		}
		/// <summary>
		/// The opening volley aims 200 above the boss's own location rather than at the player,
		/// using the same interval 3 and speed 180 as the scripted fans.
		/// </summary>
		public void Init()
		{
			Angle interval = new Angle(15);
			const float speed = 180.0f;
			Angle rotateAngle = new Angle(45);

			ws.CenterCannon.FireFanNWay(0, mover.Location + new System.Drawing.Size(0, -200), 12,
				interval, 3, speed, false);
			ws.CenterCannon2.FireFanNWay(0, mover.Location + new System.Drawing.Size(0, -200), 12,
				interval, 3, speed, true);

			ws.CenterGun.RotateToTarget(0, () => MyShip.PlayerShip, speed, rotateAngle);
			mover.Destinations = new MoveUtility.RandomMove(
				new MoveUtility.AccelMoverParameter(4, 0.15f, 0.15f),
				new PointF(240, 380), new Size(128, 64));
		}
		/// <summary>
		/// Always returns false, so this pattern never reports completion through Step.
		/// </summary>
		public bool Step()
		{
			mover.Update();
			foreach (var program in cannonPrograms) program.Update();
			foreach (var program in subGunsProgram) program.Update();

			return false;
		}
		public void Terminate()
		{
		}
	}
}
