/*
 * Runs a front-gun attack while the boss drifts slowly around (240, 220). Each frame Step moves
 * the boss, calls the super cannon and updates four gun programs, one per front gun. The action
 * reports done only when all four programs report Done.
 */
using System.Drawing;
using sample.Boss5.WeaponSystems;

namespace sample.Boss5.ActionPatterns
{
    /// <summary>
    /// 右回転の自機音波に相当する
    /// </summary>
    class FrontFireNWay:ActionBase,IActionObject
    {
        FrontWeaponSystem fws;
        CommandExecutor[] gunPrograms;

        public FrontFireNWay()
        {
            fws = weaponSystem.Front;

            gunPrograms = new CommandExecutor[4];
        }

        public void Init()
        {
            Angle intervalAngle = new Angle(15);
            int interval = 20;

            //前方の4つの砲はどれもがタイミングを少しずつ遅らせて同じ攻撃をくり返す
            //3WAY,4WAY,3WAY,4WAY
            for (int c = 0; c < gunPrograms.Length; c++)
            {
                // g is declared inside the loop, so each lambda captures its own gun.
                EnemyBreakableGun g = fws.Guns[c];
                // Even-indexed guns fire 3-way and odd ones 4-way. The second CommandExecutor
                // argument grows by 20 per gun (0, 20, 40, 60) to stagger them.
                int n = c%2==0? 3:4;
                gunPrograms[c]
                    = new CommandExecutor(5, (interval*c))
                        .Command(() => g.FireNWay(0,n,intervalAngle))
                        .Wait(interval*gunPrograms.Length)
                        ;
            }

            mover.Destinations = new MoveUtility.RandomMove(
                new MoveUtility.AccelMoverParameter(0.5f,0.005f,0.005f)
                ,new PointF(240,220)
                ,new Size(64,32));
        }

        public bool Step()
        {
            mover.Update();

            fws.AttackWithSuperCannon();

            bool done = true;
            foreach (CommandExecutor program in gunPrograms)
            {
                program.Update();
                done&=program.Done;
            }

            return done;
        }

        public void Terminate()
        {
        }
    }
}
