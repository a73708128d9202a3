/*
 * Boss pattern that keeps the rear weapon block attacking while the boss drifts randomly around a
 * given center and range. It ends when a timer runs out or as soon as the given condition is
 * false.
 */
using System;

namespace sample.Boss5.ActionPatterns
{
    class RearBlockAttackAction : ActionBase, IActionObject
    {
        readonly int timerLimit;
        WeaponSystems.RearWeaponSystem rear;
        int countDown;
        System.Drawing.PointF centerPoint;
        System.Drawing.Size moveRange;
        Func<bool> conditionCheck;

        public RearBlockAttackAction(System.Drawing.PointF centerPoint, System.Drawing.Size moveRange, int timerLimit, Func<bool> conditionCheck)
        {
            this.centerPoint = centerPoint;
            this.moveRange = moveRange;
            this.rear = weaponSystem.Rear;
            this.timerLimit = timerLimit;
            this.conditionCheck = conditionCheck;
        }

        #region IActionObject メンバ

        public void Init()
        {
            // If the rear block can't continue, goToNextState is called, and Init still goes on to
            // the checks below.
            if (!rear.EntireRearBlockContinuable)
                goToNextState();

            // When the condition is already false, neither a move target nor the timer is set
            // here. Step then returns true on its first call if the condition is still false.
            if (!conditionCheck())
                return;

            mover.Destinations = new MoveUtility.RandomMove(new MoveUtility.AccelMoverParameter(0.5f, 0.005f, 0.005f), centerPoint, moveRange);

            countDown = timerLimit;
        }

        public bool Step()
        {
            mover.Update();

            rear.Attack();

            if (conditionCheck()) {
                // This is a post-decrement: with timerLimit 3, Step returns false for countDown 3,
                // 2 and 1 and true at 0, so the attack lasts timerLimit + 1 steps.
                return countDown-- == 0;
            }
            else {
                return true;
            }
        }

        public void Terminate()
        {
        }

        #endregion
    }
}
