/*
 * Runs a one-shot scripted opening for the front weapon block while the boss drifts randomly
 * around (240, 200). The script opens the hatch, waits 50, runs the start callback, waits 300,
 * fires the super cannon and then waits 240. The script is built once in the constructor, so a
 * second run would need a fresh instance. Step moves on to the next state when the script is done,
 * and Terminate turns on super cannon auto-aiming.
 */
using System;
using System.Drawing;
using sample.MoveUtility;
using sample.Boss5.WeaponSystems;

namespace sample.Boss5.ActionPatterns
{
	class PrepareFrontBlockAttack : ActionBase, IActionObject
	{
		FrontWeaponSystem front;
		System.Action openHatch, startSuperCannon;
		CommandExecutor startCannonCommand;
		public PrepareFrontBlockAttack(Action openHatch, Action startCannon)
		{
			// The front weapon system is captured once here and reused by the fire lambda and by
			// Terminate.
			front = weaponSystem.Front;
			this.openHatch = openHatch;
			startSuperCannon = startCannon;
			
			startCannonCommand = new CommandExecutor(1);
			startCannonCommand
				.Command(openHatch)
				.Wait(50)
				.Command(startSuperCannon)
				.Wait(300)
				.Command(() => {front.FireSuperCannon();})
				.Wait(240);
		}
		
		public void Init()
		{
			mover.Destinations = new RandomMove(new AccelMoverParameter(0.5f, 0.005f, 0.005f), new PointF(240, 200), new Size(64, 32));
		}
		
		public bool Step()
		{
			startCannonCommand.Update();
			mover.Update();
			if(startCannonCommand.Done)
				goToNextState();
			
			// Step always returns false, because completion is signalled through goToNextState
			// rather than through the return value.
			return false;
		}
		
		public void Terminate()
		{
			// Auto-aiming starts only when the pattern ends, so during the scripted shot the
			// cannon keeps its own aim.
			front.IsSuperCannonAutoAiming = true;
		}
	}
}
