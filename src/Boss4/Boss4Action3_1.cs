/*
 * Repeats a tail-sweep fan attack with side-gun fire while the mover runs a RandomMove around
 * (240, 340). The constructor picks the fan spacing and side-gun timing by game level. Init turns
 * the center turret to the fan's start angle and builds two attack programs. Step updates both
 * programs and the mover every frame. It always returns false, so only an outside caller ends the
 * action, and Terminate cancels every attack.
 */
using System.Collections.Generic;
using sample.MoveUtility;
using System.Drawing;

namespace sample.Boss4
{
    class Boss4Action3_1 : Boss4ActionBase, IActionObject
    {
        List<CommandExecutor> attackExecutors;

        private readonly Angle intervalAngle;
        private readonly int sideGunInterval;
        private readonly int n;

        public Boss4Action3_1()
        {
            // Only Easy, Normal and Hard set the fields. Any other level leaves intervalAngle
            // at 0 degrees and sideGunInterval at 0.
            switch (GameVariables.Level)
            {
                case GameLevel.Easy:
                case GameLevel.Normal:
                    intervalAngle = new Angle(18);
                    sideGunInterval = 20;
                    break;
                case GameLevel.Hard:
                    intervalAngle = new Angle(16);
                    sideGunInterval = 16;
                    break;   
            }

            //上から下へ尻尾で薙いでいく
            //下まで8個
            n = 8;
        }
        bool initialRotationDone;

        public void Init()
        {
            mover.Destinations = new RandomMove(
                        new AccelMoverParameter(3f, 0.03f, 0.03f),
                        new PointF(240, 340), new Size(360, 70));

            //右端から左端へ

            weaponSystem.RotateCenterTurretTo(new Angle(270f - ((n - 1) / 2f * intervalAngle.Value)), 2);

            // The first program fires two fans from the boss's current X, the second with a true
            // final flag. After each fan it waits until the turret mode is NoCommands again, so
            // the fans never overlap. The second program fires the side guns in turn and then
            // waits 200.
            attackExecutors = new List<CommandExecutor>(new CommandExecutor[]{
            //尻尾攻撃 8WAY
            new CommandExecutor(0)
                .Wait(10)
                .Command(() => weaponSystem.FireCenterTurretFanNWay(0,new PointF(mover.Location.X,0),n,intervalAngle,5,false))

                .WaitUntil(() => weaponSystem.CenterTurretMode == EnemyBreakableGun.Mode.NoCommands)
                .Wait(5)

                .Command(() => weaponSystem.FireCenterTurretFanNWay(0, new PointF(mover.Location.X, 0), n, intervalAngle,5, true))

                .WaitUntil(() => weaponSystem.CenterTurretMode == EnemyBreakableGun.Mode.NoCommands),

            //機銃
            new CommandExecutor(0)
                .Wait(10)
                .Command(() => weaponSystem.FireSideGunsInTurn(0,n,sideGunInterval))
                .Wait(200)
            });
        }

        public bool Step()
        {
            attackExecutors.ForEach(delegate(CommandExecutor a) { a.Update(); });
            mover.Update();

            //このパターンを繰り返す
            return false;
        }

        public void Terminate()
        {
            weaponSystem.CancelAllAttack();
        }
    }
}
