/*
 * Aims four sub guns at the player, then gives each gun its own repeating script that fires an
 * N-way burst. The scripts start at staggered offsets, so the guns fire one after another.
 * Meanwhile the boss tracks the player's X around (240, 380). Step reports completion only when
 * every gun script is done.
 */
using sample.MoveUtility;
using System.Drawing;

namespace sample.BossE.ActionPatterns
{
	class FireClusteredBullets : ActionBase, IActionObject
	{
		public FireClusteredBullets()
		{
			gunCommands = new CommandExecutor[4];
		}
		
		CommandExecutor[] gunCommands;
		
		public void Init()
		{
			foreach(var g in ws.SubGuns){
				g.CancelAllCommands();
				g.RotateToTarget(0, () => MyShip.PlayerShip, 180, new Angle(0));
			}
			
			int interval = 20;
			
			for(int i=0; i<gunCommands.Length; i++){
				// This copies the loop index so that each lambda captures its own gun number
				// instead of the shared loop variable.
				int tmp = i;
				var gun = ws.SubGuns[tmp];
				// The second argument grows by the interval for each gun: 10, 30, 50 and 70 for
				// guns 0 to 3.
				var c = new CommandExecutor(4, 10+tmp*interval);
				c.Command(() => {gun.FireNWay(0, tmp%2==0?3:4, new Angle(5));});
				// The wait is 20 × 4 = 80, which equals the whole stagger span, so the guns keep
				// their relative spacing on every repeat.
				c.Wait(interval*gunCommands.Length);
				gunCommands[tmp] = c;
			}
			
			
			
			mover.Destinations = new PlayerXTraceMove(
				new AccelMoverParameter(2, 0.1f, 0.1f),
				new PointF(240, 380), new Size(200, 64));
		}
		
		public bool Step()
		{
			mover.Update();
			
			bool result = true;
			
			foreach(var g in gunCommands){
				g.Update();
				// Every script is updated before the results are combined, so one unfinished gun
				// keeps the pattern running.
				result &= g.Done;
			}
			
			return result;
		}
		
		public void Terminate()
		{}
	}
}
