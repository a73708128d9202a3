/*
 * One boss attack: the boss drifts randomly around (240, 220) while each of four front guns runs a
 * queued program of 30 four-way volleys 12 frames apart, and the super cannon aims automatically.
 * Init must run before Step, because Step updates the gun programs that Init creates. Step returns
 * true once every gun program is Done, and the cannon plays no part in that result.
 */
using sample.Boss5.WeaponSystems;
using System.Drawing;

namespace sample.Boss5.ActionPatterns
{
    /// <summary>
    /// 正面のすべての砲台から弾幕を発射するがその隙間には当たり判定が無く、すり抜けることができる
    /// </summary>
    class FrontBlockAttack : ActionBase, IActionObject
    {
        FrontWeaponSystem front;
        CommandExecutor[] gunAttackCommands;
        CommandExecutor cannonAttackCommand;
        public FrontBlockAttack()
        {
            front = weaponSystem.Front;
        }

        public void Init()
        {
            mover.Destinations = new MoveUtility.RandomMove(new MoveUtility.AccelMoverParameter(0.5f, 0.005f, 0.005f),
                                                new PointF(240, 220), new Size(64, 32));

            gunAttackCommands = new CommandExecutor[4];
            var amountBlocks = 30;
            for (int guni = 0; guni < gunAttackCommands.Length; guni++)
            {
                // This per-iteration copy is needed because lambdas that captured guni itself
                // would all see its final value of 4.
                var gunIndex = guni;
                // The second argument grows by 24 per gun: 0, 24, 48, 72.
                var program = new CommandExecutor(2, guni * 24);
                for (int blocki = 0; blocki < amountBlocks; blocki++)
                {
                    // Integer division by 30, so the aim steps exactly 12 degrees per block and the
                    // random +5 truncates away; the sign is negative for guns 0 and 3 and positive
                    // for guns 1 and 2, so the sweeps mirror.
                    var targetAngle = new Angle((blocki * 360 + Functions.rand(0, 2) * 5) / amountBlocks * ((guni + 1) % 4 < 2 ? -1 : 1));
                    program.Command(() => front.FireGunNWay(4, new Angle(90), targetAngle, gunIndex))
                        .Wait(12);
                }
                gunAttackCommands[guni] = program;
            }

            front.IsSuperCannonAutoAiming = true;
            cannonAttackCommand = new CommandExecutor(0)
                .Command(() => front.FireSuperCannon())
                .Wait(150);
        }

        public bool Step()
        {
            mover.Update();
            var result = true;
            foreach (var program in gunAttackCommands)
            {
                program.Update();
                // Any unfinished program keeps the result false.
                result &= program.Done;
            }
            front.AttackWithSuperCannon();
            return result;
        }

        public void Terminate()
        {
        }
    }
}
