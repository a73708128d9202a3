/*
 * Entry phase of the boss. Init points the mover at one spot around (240, 510) with a 32 by 8
 * spread. Step advances the mover and calls goToNextState once every move is done. Terminate then
 * runs the injected callback that starts the rear weapons.
 */
using System;
using System.Drawing;

namespace sample.Boss5.ActionPatterns
{
    using MoveUtility;

    class EnterTheBattleField : ActionBase, IActionObject
    {
        Action activateRearWeaponSystem;

        public EnterTheBattleField(Action activateRearWeaponSystem)
        {
            this.activateRearWeaponSystem = activateRearWeaponSystem;
        }

        public void Init()
        {
            mover.Destinations = new RandomCruiseMove(
                new[] { new PointF(240f, 510f) },
                new Size(32, 8),
                new AccelMoverParameter(0.5f, 0.01f, 0.01f),
                1);
        }

        public bool Step()
        {
            mover.Update();

            if (mover.AllMoveDone)
            {
                goToNextState();
            }

            // Completion is signalled only through goToNextState, so the return value stays false.
            return false;
        }

        public void Terminate()
        {
            activateRearWeaponSystem();
        }
    }
}
