/*
 * Moves the boss to a random point near (240,380) while turning it toward 270 degrees by at most
 * 1.5 per step. The boss is invincible from Init until Terminate. Reading and setting the boss
 * angle, and toggling invincibility, all go through delegates supplied by the owner.
 */
namespace sample.Boss4
{
	using System.Drawing;

	using MoveUtility;

	/// <summary>
	/// v^4 ɓB
	/// x@ɓňړB
	/// 㕔Cς͈͓ɓB
	/// </summary>
	class Boss4Action3_0 : Boss4ActionBase, IActionObject
	{
		System.Action<Angle> bossTurner;
		System.Func<Angle> bossAngleGetter;
		Angle currentAngle;
		System.Action<bool> bossInvincibleSetter;
		readonly Angle targetAngle;

		public Boss4Action3_0( System.Action<Angle> angleSetter, System.Func<Angle> angleGetter, System.Action<bool> invincibleSetter )
		{
			this.bossTurner = angleSetter;
			this.bossAngleGetter = angleGetter;
			this.targetAngle = new Angle( 270f );
			this.bossInvincibleSetter = invincibleSetter;
		}

		public void Init()
		{
			// XbgƂ̍Œ񓮂`̈ړ
			mover.Destinations = new RandomCruiseMove( new[] { new PointF( 240f, 380f ) }, new Size( 64, 64 ), new AccelMoverParameter( 2.0f, 0.02f, 0.02f ), 1 );
			bossInvincibleSetter( true );
			currentAngle = bossAngleGetter();
		}

		public bool Step()
		{
			mover.Update();

			currentAngle = currentAngle.RotateTo( targetAngle, 1.5f );
			bossTurner( currentAngle );
			// Done only when both the move and the turn have finished.
			return mover.AllMoveDone && currentAngle.Value == targetAngle.Value;
		}

		public void Terminate()
		{
			bossInvincibleSetter( false );
		}
	}
}
