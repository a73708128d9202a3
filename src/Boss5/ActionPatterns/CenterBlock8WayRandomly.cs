/*
 * A boss action that wanders slowly near (240,340) and turns all four corner turrets to 270
 * degrees. It runs an attack script: spin up the center turret, wait 60 frames, fire 100 shots
 * eight frames apart, then spin down. Step ends the action as soon as the center turret is
 * destroyed. It also calls goToNextState first when the four corner turrets are gone as well.
 */
namespace sample.Boss5.ActionPatterns
{
	using System.Drawing;

	using WeaponSystems;
	using MoveUtility;

	/// <summary>
	/// {v^
	/// s[g8I6WayRƐiq@IȓsQ
	/// s[g4݈Ӑi=8I8Way
	/// @܂ŌpɃyAst@s
	/// </summary>
	class CenterBlock8WayRandomly : ActionBase, IActionObject
	{
		CenterWeaponSystem center;
		CommandExecutor attackCommand;

		public CenterBlock8WayRandomly()
		{
			center = weaponSystem.Center;
		}

		public new void Init()
		{
			// XbgƂ̍Œ񓮂
			mover.Destinations = new RandomMove( new AccelMoverParameter( 0.5f, 0.005f, 0.005f ), new PointF( 240f, 340f ), new Size( 64, 32 ) );
			center.RotateTurretToTargetAngle( new Angle( 270 ), 1f, CenterWeaponSystem.Turrets.PortFront );
			center.RotateTurretToTargetAngle( new Angle( 270 ), 1f, CenterWeaponSystem.Turrets.StarboardFront );
			center.RotateTurretToTargetAngle( new Angle( 270 ), 1f, CenterWeaponSystem.Turrets.PortRear );
			center.RotateTurretToTargetAngle( new Angle( 270 ), 1f, CenterWeaponSystem.Turrets.StarboardRear );
			// 8Wayppg
			attackCommand = new CommandExecutor( 1 ).Command( () => center.SpinUpCenterTurret( true ) ).Wait( 60 );
			// The full script lasts 60 + 100*8 + 120 = 980 frames if uninterrupted.
			for( int i = 0; i < 100; i++ ) {
				attackCommand.Command( () => { center.FireCenterTurret(); } ).Wait( 8 );
			}
			attackCommand.Command( () => center.SpinDownCenterTurret() ).Wait( 120 );
		}

		public new bool Step()
		{
			if( center.Is4TurretsDestroyed() && center.IsCenter8WayTurretDestroyed() ) {
				goToNextState();
			}

			if( center.IsCenter8WayTurretDestroyed() ) {
				return true;
			}

			mover.Update();
			attackCommand.Update();
			return attackCommand.Done;
		}

		public new void Terminate()
		{
		}
	}
}
