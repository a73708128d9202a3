/*
 * Boss action that makes the boss invincible and stops its movement, then runs a script that
 * waits, calls unfoldWings and waits again. When the script is done it moves to the next state,
 * and Terminate lifts the invincibility.
 */
using System;

namespace sample.BossE.ActionPatterns
{
    class UnfoldWings : ActionBase, IActionObject
    {
        System.Action setInvincible, unsetInvincible;
        System.Action unfoldWings;
        CommandExecutor ce;

        public UnfoldWings(System.Action unfoldWings, System.Action setInvincible, System.Action unsetInvincible)
        {
            this.setInvincible = setInvincible;
            this.unsetInvincible = unsetInvincible;
            this.unfoldWings = unfoldWings;

            // The script is built once here, and Init neither rebuilds nor resets it.
            ce = new CommandExecutor(1)
                .Wait(90)
                .Command(() => unfoldWings())
                .Wait(90);
        }

        #region IActionObject メンバ

        public void Init()
        {
            setInvincible();
            mover.StopAll();
        }

        public bool Step()
        {
            mover.Update();

            ce.Update();

            if (ce.Done)
                transitToNextState();

            // Step always returns false, so this action is left only through transitToNextState
            // once the script is done.
            return false;
        }

        public void Terminate()
        {
            unsetInvincible();
        }

        #endregion
    }
}
