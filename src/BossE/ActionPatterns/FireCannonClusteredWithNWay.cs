/*
 * Runs a boss attack that aims the center gun and the cannon at the player and then at two side
 * offsets, while the boss cruises around two points. At each aim it fires a cannon cluster and a
 * gun n-way spread. The script is built once in the constructor and rewound by each Init; Step
 * ends the pattern when the script is done.
 */
using System.Drawing;
using sample.MoveUtility;

namespace sample.BossE.ActionPatterns
{
    class FireCannonClusteredWithNWay : ActionBase, IActionObject
    {
        private CommandExecutor attackProgram;
        private static readonly Angle intervalAngle1 = new Angle(5);
        private static readonly Angle intervalAngle2 = new Angle(12.5f);

        public FireCannonClusteredWithNWay()
        {
            const int fireInterval = 20;
            var aimingAngles = new[] { new Angle(0), new Angle(-30.0f), new Angle(30.0f) };

            attackProgram = new CommandExecutor(3);

            // One aim, fire and Wait(20) block per angle, in the order 0, -30, +30.
            foreach (var angle in aimingAngles)
            {
                attackProgram
                    .Command(() => SetGunsAngle(angle))
                    .Command(() => Fire())
                    .Wait(fireInterval);
            }
        }

        public void Init()
        {
            attackProgram.Reset();

            mover.Destinations = new RandomCruiseMove(
                new PointF[] { new PointF(180, 380), new PointF(300, 380) },
                new Size(64, 64),
                new AccelMoverParameter(6.0f, 0.5f, 0.5f),
                int.MaxValue);
        }

        private void Fire()
        {
            ws.CenterCannon.Fire(0);
            ws.CenterCannon.FireNWay(3, 2, intervalAngle1);
            ws.CenterCannon.Fire(6);
            
            ws.CenterGun.FireNWayDifferentially(0, 7, intervalAngle2, 1);
        }

        private void SetGunsAngle(Angle angleDiff)
        {
            // The player bearing is read when the command runs, not when the script was built, so
            // each block aims at where the player is at that moment.
            Angle a = GetAngleToPlayer() + angleDiff;

            ws.CenterGun.RotateTo(0, a, 180.0f);
            ws.CenterCannon.RotateTo(0, a, 180.0f);
        }

        public bool Step()
        {
            mover.Update();
            attackProgram.Update();
            return attackProgram.Done;
        }

        public void Terminate()
        {
            // Do nothing.
        }
    }
}
