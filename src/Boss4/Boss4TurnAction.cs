/*
 * Turns the boss toward a fixed target angle at a rate of 1.5 per step. Init must run first, so
 * that the stored angle starts from the boss's real angle. Each Step rotates that stored angle
 * with RotateTo, pushes it through bossTurner, and returns true once it equals the target.
 */
using System;

namespace sample.Boss4
{
    class Boss4TurnAction : Boss4ActionBase, IActionObject
    {
        Action<Angle> bossTurner;
        Func<Angle> bossAngleGetter;
        Angle currentAngle;

        readonly Angle targetAngle;

        public Boss4TurnAction(Angle targetAngle, Action<Angle> bossTurner, Func<Angle> bossAngleGetter)
        {
            this.bossTurner = bossTurner;
            this.targetAngle = targetAngle;
            this.bossAngleGetter = bossAngleGetter;
        }

        public void Init()
        {
            currentAngle = bossAngleGetter();
        }

        public bool Step()
        {
            this.currentAngle = currentAngle.RotateTo(targetAngle, 1.5f);
            bossTurner(currentAngle);
            // This is an exact float comparison, so the action ends only when RotateTo lands
            // exactly on the target value.
            return currentAngle.Value == targetAngle.Value;
        }

        public void Terminate() { }
    }
}
