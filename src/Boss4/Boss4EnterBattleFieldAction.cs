/*
 * Entrance action: slowly brings the boss to exactly (240,340), since a zero-size area leaves no
 * random offset. It turns the center turret to 270 degrees. Once the move is done, it calls the
 * supplied callbacks to make the boss mortal and switch it to its first state.
 */
namespace sample.Boss4
{
	using System.Drawing;

	using MoveUtility;
	/// <summary>
	/// v^4 ΐB
	/// 2񂠂郂[hʂ
	/// 1 ΐ͈͓̕Ƀo
	/// 2 C^[lbgϊ_
	/// </summary>
	class Boss4EnterBattleFieldAction : Boss4ActionBase, IActionObject
	{
		System.Action makeBossMortal;
		System.Action transitTo1stState;

		public Boss4EnterBattleFieldAction( System.Action makeBossMortal, System.Action transitTo1stState )
		{
			this.makeBossMortal = makeBossMortal;
			this.transitTo1stState = transitTo1stState;
		}

		public void Init()
		{
			// x܂0.01܂ŉ
			mover.Destinations = new RandomCruiseMove( new[] { new PointF( 240f, 340f ) }, new Size( 0, 0 ), new AccelMoverParameter( 1.0f, 0.01f, 0.01f ), 1 );

			// 㕔Cɍ΂Q񂠂
			weaponSystem.RotateCenterTurretTo( new Angle( 270f ), 1f );
		}

		public bool Step()
		{
			mover.Update();

			if( mover.AllMoveDone ) {
				// dInA{X{ghKv
				makeBossMortal();

				// ԑJ
				transitTo1stState();
			}

			return mover.AllMoveDone;
		}

		public void Terminate() { }
	}
}
