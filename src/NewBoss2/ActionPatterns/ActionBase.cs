/*
 * Holds the mover, weapon system and state-transition callback as static fields shared by every
 * action pattern. Init must run before any pattern uses them, and a later call replaces them for
 * all patterns.
 */
using System;

namespace sample.NewBoss2.ActionPatterns
{
    using MoveUtility;

    class ActionBase
    {
        protected static AccelMoveHelper mover;
        protected static WeaponSystem ws;
        protected static Action transitToNextState;

        public static void Init(AccelMoveHelper mover, WeaponSystem weaponSystem, Action transitToNextState)
        {
            ActionBase.mover = mover;
            ws = weaponSystem;
            ActionBase.transitToNextState = transitToNextState;
        }
    }
}
