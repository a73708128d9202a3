/*
 * A boss action in which the boss drifts randomly around (240, 200) while each of four front guns
 * repeatedly fires a 16-bullet spread. The gun programs are offset 10 frames apart, and each waits
 * 10*4 + 30 = 70 frames between spreads. Step also keeps the super cannon running and returns true
 * once every gun program is Done.
 */
using System.Drawing;
using sample.Boss5.WeaponSystems;

namespace sample.Boss5.ActionPatterns
{
    /// <summary>
    /// 移動しながら正面のすべての銃から弾幕を発射
    /// </summary>
    class FrontFireAllRange : ActionBase, IActionObject
    {
        FrontWeaponSystem fws;
        CommandExecutor[] gunPrograms;
        public FrontFireAllRange()
        {
            gunPrograms = new CommandExecutor[4];
            fws = weaponSystem.Front;
        }

        public void Init()
        {
            //一斉射撃パターン
            Angle intervalAngle;
            var amountBullets = 16;
            // This is integer division, so 360 / 16 gives 22, not 22.5, and 16 intervals of 22 add
            // up to 352 rather than 360.
            intervalAngle = new Angle(360 / amountBullets);
            var aSetUpTime = 10;
            for (int i = 0; i < gunPrograms.Length; i++)
            {
                // Taken inside the loop so that each lambda captures its own gun.
                var gun = fws.Guns[i];
                var program = new CommandExecutor(6, i * aSetUpTime);
                program.Command(() =>
                {
                    gun.FireNWayDifferentially(0, amountBullets, intervalAngle, 2);
                })
                    .Wait(aSetUpTime * gunPrograms.Length + 30);
                gunPrograms[i] = program;
            }

            //動き
            mover.Destinations = new MoveUtility.RandomMove(new MoveUtility.AccelMoverParameter(0.5f, 0.005f, 0.005f), 
                                                            new PointF(240, 200), new Size(64, 32));
        }

        public bool Step()
        {
            mover.Update();
            fws.AttackWithSuperCannon();
            var result = true;
            foreach (var program in gunPrograms)
            {
                program.Update();
                result &= program.Done;
            }
            return result;
        }

        public void Terminate()
        {
        }
    }
}
