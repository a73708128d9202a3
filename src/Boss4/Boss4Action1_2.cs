/*
 * A boss action that idles for a fixed count of frames, then cruises around two randomly offset
 * points near (120,340) and (360,340). While it cruises it runs one scripted attack: staggered
 * side-gun fire, then three eight-shot center-turret fans. Each fan waits until the turret reports
 * no pending commands before the next step. Step finishes when movement is done.
 */
namespace sample.Boss4
{
	using System.Drawing;

	using MoveUtility;

	/// <summary>
	/// v^4 ߐUB68U
	/// </summary>
	class Boss4Action1_2 : Boss4ActionBase, IActionObject
	{
		int initialWait;
		int waitCount;
		CommandExecutor attackExecutor;

		public void Init()
		{
			// XbgƂ̍Œ񓮂`̈ړ
			mover.Destinations = new RandomCruiseMove( new[] { new PointF( 120f, 340f ), new PointF( 360f, 340f ) }, new Size( 80, 80 ), new AccelMoverParameter( 2f, 0.04f, 0.04f ), 1 );

			// UR
			attackExecutor = new CommandExecutor( 0 ).Wait( 10 ).Command( () => weaponSystem.FireSideGunsInTurn( 0, 5, 50 ) ).Wait( 45 )
				.Command( () => weaponSystem.FireCenterTurretFanNWay( 0, 5, new Angle( 20 ), 8, true ) ).WaitUntil( () => weaponSystem.CenterTurretMode == EnemyBreakableGun.Mode.NoCommands )
				.Wait( 40 ).Command( () => weaponSystem.FireCenterTurretFanNWay( 0, 6, new Angle( 20 ), 8, false ) ).WaitUntil( () => weaponSystem.CenterTurretMode == EnemyBreakableGun.Mode.NoCommands )
				.Wait( 30 ).Command( () => weaponSystem.FireCenterTurretFanNWay( 0, 7, new Angle( 20 ), 8, true ) ).WaitUntil( () => weaponSystem.CenterTurretMode == EnemyBreakableGun.Mode.NoCommands )
				.Wait( 60 );

			// Init resets the counter, so re-entering the action repeats the 160-frame idle before
			// any attack.
			initialWait = 160;
			waitCount = 0;
		}

		public bool Step()
		{
			if( waitCount < initialWait ) {
				return Wait();
			} else {
				return Attack();
			}
		}

		public bool Wait()
		{
			waitCount++;
			return false;
		}

		public bool Attack()
		{
			mover.Update();
			attackExecutor.Update();
			// Only the mover's state decides completion; the attack script's Done state is not
			// consulted here.
			return mover.AllMoveDone;
		}

		public void Terminate()
		{
		}
	}
}
