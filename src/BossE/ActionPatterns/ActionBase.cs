/*
 * Holds static state shared by every boss action: the mover, the callback that advances to the
 * next state, and the weapon system. Init must run before any derived action is constructed or
 * stepped, because derived constructors read these fields.
 */
using sample.MoveUtility;

namespace sample.BossE.ActionPatterns
{
    internal class ActionBase
    {
        protected static AccelMoveHelper mover;
        protected static System.Action transitToNextState;
        protected static WeaponSystem ws;

        public static void Init(AccelMoveHelper mover, System.Action transitToNextState, WeaponSystem weaponSystem)
        {
            ActionBase.mover = mover;
            ActionBase.transitToNextState = transitToNextState;
            ws = weaponSystem;
        }

        /// <summary>
        /// Aims from the mover's current location, not the weapon's, toward MyShip.point.
        /// </summary>
        protected Angle GetAngleToPlayer()
        {
            return new Angle(Functions.Atan(
                MyShip.point.Y - mover.Location.Y,
                MyShip.point.X - mover.Location.X)
            );
        }
    }
}
