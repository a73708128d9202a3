/*
 * Runs a boss attack in which the center gun fires two fan bursts at the player and four sub guns
 * turn toward the player and fire short repeated volleys, while the boss roams a random area. The
 * center script is built once and only rewound by Init; the sub-gun scripts are rebuilt on each
 * Init. Step advances the mover and all five scripts and ends the pattern when the center script
 * finishes.
 */
using System.Drawing;
using sample.MoveUtility;

namespace sample.BossE.ActionPatterns
{
    class FanFireAndAutoAiming : ActionBase, IActionObject
    {
        private CommandExecutor centerGunCommand;
        /// <summary>
        /// Filled by Init from the first four sub guns; Step updates every slot, so Init must come
        /// before Step.
        /// </summary>
        private CommandExecutor[] subGunCommands;

        public FanFireAndAutoAiming()
        {
            subGunCommands = new CommandExecutor[4];

            centerGunCommand = new CommandExecutor(4);
            centerGunCommand
                .Command(() =>
                {
                    // After each fan the script waits until the gun reports Mode.NoCommands and
                    // then 15 more, so the second fan starts only once the first has played out.
                    ws.CenterGun.FireFanNWay(0, MyShip.point, 13, new Angle(12.5f), 2, 180.0f, false);
                })
                .WaitUntil(() => ws.CenterGun.CurrentMode == EnemyBreakableGun.Mode.NoCommands)
                .Wait(15)
                .Command(() =>
                {
                    ws.CenterGun.FireFanNWay(0, MyShip.point, 12, new Angle(12.5f), 2, 180.0f, true);
                })
                .WaitUntil(() => ws.CenterGun.CurrentMode == EnemyBreakableGun.Mode.NoCommands)
                .Wait(15);
        }

        public void Init()
        {
            centerGunCommand.Reset();
           
            foreach (var gun in ws.SubGuns)
            {
                gun.RotateToTarget(0, () => MyShip.PlayerShip, 180.0f, new Angle(15.0f));
            }

            var fireInterval = 6;

            {
                // FanFire

                {
                    // AutoAiming

                    for (int i = 0; i < 4; ++i )
                    {
                        var c = new CommandExecutor(0);
                        var index = i;
                        // Declared inside the loop, so each lambda captures its own gun.
                        EnemyBreakableGun gun = ws.SubGuns[index];

                        // The wait after FireRepeatedly scales with fireInterval: 6 * 3 + 28 = 46.
                        c.Command(
                            () => gun.FireRepeatedly(0, 3, fireInterval))
                            .Wait(fireInterval * 3 + 28);

                        subGunCommands[index] = c;
                    }

                    mover.Destinations = new RandomMove(
                        new AccelMoverParameter(2.0f, 0.1f, 0.1f),
                        new PointF(240, 380),
                        new Size(200, 64));
                }
            }
        }

        public bool Step()
        {
            mover.Update();
            centerGunCommand.Update();

            foreach (var c in subGunCommands)
            {
                c.Update();
            }

            // The sub-gun scripts never decide when the pattern ends.
            return centerGunCommand.Done;
        }

        public void Terminate()
        {
            // Do Nothing.
        }
    }
}
