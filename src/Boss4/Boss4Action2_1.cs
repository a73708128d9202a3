/*
 * A boss action that switches the center turret to auto-aim and follows the player's X inside a
 * wide band around (240,360). Two command scripts run in parallel. One fires the center turret at
 * gaps shrinking from 40 down to 10 frames. The other fires the side guns once and then waits 245
 * frames. Movement never ends the action.
 */
namespace sample.Boss4
{
	using System.Linq;
	using System.Collections.Generic;
	using System.Drawing;

	using MoveUtility;

	/// <summary>
	/// v^4 UR؂łŃUB
	/// </summary>
	class Boss4Action2_1 : Boss4ActionBase, IActionObject
	{
		List<CommandExecutor> attackExecutors;

		public void Init()
		{
			weaponSystem.SetCenterTurretAutoAiming();

			// XbgƂ̍Œ񓮂`̈ړ
			mover.Destinations = new PlayerXTraceMove( new AccelMoverParameter( 3f, 0.05f, 0.05f ), new PointF( 240f, 360f ), new Size( 360, 80 ) ) { ErrorWidth = 32f };
			
			// UR
			// Ct
			attackExecutors = new List<CommandExecutor>() {
				new CommandExecutor( 2 ).Wait( 10 ).Command( weaponSystem.FireCenterTurret ).Wait( 40 ).Command( weaponSystem.FireCenterTurret )
					.Wait( 35 ).Command( weaponSystem.FireCenterTurret ).Wait( 30 ).Command( weaponSystem.FireCenterTurret )
					.Wait( 25 ).Command( weaponSystem.FireCenterTurret ).Wait( 20 ).Command( weaponSystem.FireCenterTurret )
					.Wait( 15 ).Command( weaponSystem.FireCenterTurret ).Wait( 10 ).Command( weaponSystem.FireCenterTurret )
					.Wait( 60 ),
				new CommandExecutor( 2 ).Wait( 30 ).Command( () => weaponSystem.FireSideGuns( 0, 8, 25 ) ).Wait( 245 )
			};
		}

		public bool Step()
		{
			attackExecutors.ForEach( a => a.Update() );
			mover.Update();

			// The 2 matches the two executors in the list; adding or removing a script requires
			// changing this count.
			return attackExecutors.Count( c => c.Done ) == 2;
		}


		public void Terminate()
		{
		}
	}
}
