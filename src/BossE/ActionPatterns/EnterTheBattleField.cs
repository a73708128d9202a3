/*
 * Moves the boss toward (240, 380) with a cruise move and calls transitToNextState on each Step
 * once the mover reports all moves done. Step itself returns false every time, so leaving this
 * action depends on that transition. Terminate then invokes the combat-state callback.
 */
using sample.MoveUtility;
using System.Drawing;

namespace sample.BossE.ActionPatterns
{
    class EnterTheBattleField : ActionBase, IActionObject
    {
        System.Action transitToCombatState;

        public EnterTheBattleField(System.Action transitToCombatState)
        {
            this.transitToCombatState = transitToCombatState;
        }

        public void Init()
        {
            mover.Destinations = new RandomCruiseMove(new PointF[] { new PointF(240f, 380f) },
                                     new Size(32, 16), new AccelMoverParameter(1f, 0.01f, 0.01f), 1);
        }

        public bool Step()
        {
            mover.Update();
            if(mover.AllMoveDone)
            {
                transitToNextState.Invoke();
            }
            return false;
        }

        public void Terminate()
        {
            transitToCombatState.Invoke();
        }
    }
}
