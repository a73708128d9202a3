/*
 * Holds the boss invincible while it drifts in a small area, then calls transitToNextState. The
 * supplied callbacks switch invincibility on in Init and off in Terminate.
 */
using System;
using System.Drawing;
using sample.MoveUtility;
using sample.Scenes;

namespace sample.NewBoss2.ActionPatterns
{
    class TransitState : ActionBase, IActionObject
    {
        private Action setInvincible, unsetInvincible;
        private int wait = 120;

        public TransitState(Action setInvincible, Action unsetInvincible)
        {
            this.setInvincible = setInvincible;
            this.unsetInvincible = unsetInvincible;
        }

        public void Init()
        {
            mover.Destinations = new RandomMove(
                new AccelMoverParameter(1, 0.02f, 0.05f),
                new PointF(240, 400),
                new Size(32, 32));

            setInvincible();
        }

        public bool Step()
        {
            mover.Update();
            // The post-decrement compares the old value, so starting at 120 the transition fires
            // on the 121st Step.
            if (wait-- == 0)
            {
                transitToNextState();
            }
            // Step never reports completion itself.
            return false;
        }

        public void Terminate()
        {
            unsetInvincible();
        }
    }
}
