/*
 * Runs a fixed fan-shot script from the boss's two arms while the boss cruises randomly near (200,
 * 420) and (280, 420). Init resets the script and swings the arms outward to 250 and 290 degrees.
 * The script waits 80, fires arm 1, waits 60, fires arm 0, waits 120, fires both with a narrower
 * 20-degree spread and then waits 160. Step returns true when the script is done, and Terminate
 * turns both arms back to 270.
 */
using System.Drawing;
using sample.MoveUtility;

namespace sample.NewBoss2.ActionPatterns
{
	class FireFanArmGuns : ActionBase, IActionObject
	{
		public FireFanArmGuns()
		{
			// The script is built only once, so Init must reset it for the pattern to run again on
			// a later turn.
			attackProgram = new CommandExecutor(1);
			attackProgram
				.Wait(80)
				.Command(() => ws.Arms[1].FireFanNWay(0, MyShip.point, 5, new Angle(30), 10*2+5, 180, false))
				.Wait(60)
				.Command(() => ws.Arms[0].FireFanNWay(0, MyShip.point, 5, new Angle(30), 10*2+5, 180, true))
				.Wait(120)
				.Command(() => {
					// The final volley fires both arms in the same frame with a tighter spread
					// than the single-arm shots.
					ws.Arms[0].FireFanNWay(0, MyShip.point, 5, new Angle(20), 10*2+5, 180, true);
					ws.Arms[1].FireFanNWay(0, MyShip.point, 5, new Angle(20), 10*2+5, 180, true);
				})
				.Wait(160);
		}
		
		CommandExecutor attackProgram;
		
		public void Init()
		{
			attackProgram.Reset();
			ws.Arms[0].RotateTo(new Angle(250), 0.5f);
			ws.Arms[1].RotateTo(new Angle(290), 0.5f);
			mover.Destinations = new RandomCruiseMove(
				new[]{new PointF(200, 420), new PointF(280, 420),},
				new Size(32, 32), new AccelMoverParameter(1, 0.02f, 0.05f), int.MaxValue);
		}
		
		public bool Step()
		{
			mover.Update();
			attackProgram.Update();
			// Finishing depends only on the script; the cruise movement never ends the pattern.
			return attackProgram.Done;
		}
		
		public void Terminate()
		{
			ws.Arms[0].RotateTo(new Angle(270), 0.5f);
			ws.Arms[1].RotateTo(new Angle(270), 0.5f);
		}
	}
}
