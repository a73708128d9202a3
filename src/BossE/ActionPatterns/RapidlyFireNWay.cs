/*
 * Runs one firing pass of the center gun while the mover wanders at random around a fixed point;
 * Step returns true once fireProgram is Done, so the action lasts exactly as long as its two N-way
 * volleys.
 */
using System.Drawing;

namespace sample.BossE.ActionPatterns
{
	/// <summary>
	/// 真ん中の砲台から扇状に弾を2回に分けてばら撒きつつ，ランダムに移動する．
	/// </summary>
	class RapidlyFireNWay : ActionBase, IActionObject
	{
		CommandExecutor fireProgram;
		
		public void Init()
		{
			fireProgram = new CommandExecutor(8).Wait(18).Command(() => ws.CenterGun.FireNWayDifferentially(0, 7, new Angle(12.5f), 2))
				.Wait(18).Command(() => ws.CenterGun.FireNWayDifferentially(0, 8, new Angle(12.5f), 2));
			ws.CenterGun.RotateToTarget(0, () => MyShip.PlayerShip, 180, new Angle(0));
			mover.Destinations = new MoveUtility.RandomMove(new MoveUtility.AccelMoverParameter(1, 0.1f, 0.1f), new PointF(240, 380), new Size(64, 32));
		}

		public bool Step()
		{
			mover.Update();
			fireProgram.Update();
			return fireProgram.Done;
		}

		public void Terminate()
		{
		}
	}
}
