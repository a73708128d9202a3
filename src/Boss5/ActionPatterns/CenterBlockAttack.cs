/*
 * Runs a boss attack phase in which four corner turrets fire on staggered schedules, a centre
 * turret fires on its own command and the boss drifts randomly around a point. Init builds the
 * movement and every command executor, so it must run before Step. Step advances them each frame
 * and returns true once all four turret executors report Done. Terminate spins the centre turret
 * down. The mover, weapon system and goToNextState come from ActionBase.
 */
using System.Drawing;
using sample.Boss5.WeaponSystems;
using sample.MoveUtility;

namespace sample.Boss5.ActionPatterns
{
	class CenterBlockAttack : ActionBase, IActionObject
	{
		CenterWeaponSystem center;
		CommandExecutor[] turretCommands;
		CommandExecutor centerTurretCommand;

		public CenterBlockAttack()
		{
			center = weaponSystem.Center;
			turretCommands = new CommandExecutor[4];
		}

		public void Init()
		{
			mover.Destinations = new RandomMove(new AccelMoverParameter(0.5f, 0.005f, 0.005f), new PointF(240, 340), new Size(64, 32));

			center.SpinUpCenterTurret(false);

			CenterWeaponSystem.Turrets[] cornerTurrets = {
					CenterWeaponSystem.Turrets.PortFront,
					CenterWeaponSystem.Turrets.StarboardFront,
					CenterWeaponSystem.Turrets.PortRear,
					CenterWeaponSystem.Turrets.StarboardRear
				};

			int aliveCount = center.NumberOfAliveTurrets();
			int firingInterval = 36;
			// The pause after each turret burst grows with the number of turrets still alive: for
			// example, 3 alive gives 36 * 3 = 108.
			int spinDownTime = firingInterval * aliveCount;

			// Start offsets stagger the four turrets to 36, 72, 126 and 162.
			int[] commandWaitTimes = {
					firingInterval, firingInterval * 2,
					firingInterval * 3 + firingInterval / 2, firingInterval * 4 + firingInterval / 2
				};

			for (int i = 0; i < turretCommands.Length; i++)
			{
				CommandExecutor command = new CommandExecutor(3, commandWaitTimes[i]);
				// A loop-local copy, so each lambda captures its own turret and not the shared
				// index.
				CenterWeaponSystem.Turrets turret = cornerTurrets[i];
				command.Command(() => center.FireTurret(5, 3, turret))
					.Wait(spinDownTime);
				turretCommands[i] = command;
			}

			centerTurretCommand = new CommandExecutor(0)
				.Command(center.FireCenterTurret)
				.Wait(16);

			center.SetTurretAutoAiming(CenterWeaponSystem.Turrets.PortFront, 0.75f);
			center.SetTurretAutoAiming(CenterWeaponSystem.Turrets.PortRear, 0.75f);
			center.SetTurretAutoAiming(CenterWeaponSystem.Turrets.StarboardFront, 1.0f);
			center.SetTurretAutoAiming(CenterWeaponSystem.Turrets.StarboardRear, 1.0f);
		}

		public bool Step()
		{
			// Once both the corner and centre turrets are destroyed, the phase moves on, but this
			// frame's updates below still run.
			if (center.Is4TurretsDestroyed() && center.IsCenter8WayTurretDestroyed())
			{
				goToNextState();
			}

			mover.Update();
			centerTurretCommand.Update();
			bool allTurretsHaveDone = true;
			foreach (CommandExecutor executor in turretCommands)
			{
				executor.Update();
				allTurretsHaveDone &= executor.Done;
			}

			return allTurretsHaveDone;
		}

		public void Terminate()
		{
			center.SpinDownCenterTurret();
		}
	}
}
