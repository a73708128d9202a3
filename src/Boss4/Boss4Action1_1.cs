/*
 * Drives one boss attack phase. Init sends the mover toward a fixed point and builds a
 * carrier-launch script and a firing script. Their craft counts and delays depend on how many
 * times Init has run. Each Step moves the boss and advances both scripts, but only while the boss
 * sits exactly on that point; the phase ends when the launch script reports Done. Init has to run
 * before Step, because the scripts are only created there.
 */
using System.Drawing;
using sample.MoveUtility;

namespace sample.Boss4
{
    class Boss4Action1_1 : Boss4ActionBase, IActionObject
    {
        private Boss4Container container;
        private CommandExecutor launchExecutor;
        private CommandExecutor fireExecutor;
        /// <summary>
        /// Sole cruise target for the mover; Step also compares the live location against it.
        /// </summary>
        private PointF baseLocation = new PointF(240, 340);
        /// <summary>
        /// Counts Init calls to pick a script set. The constructor starts it at 1, so the first
        /// Init builds the two-craft set and every later Init builds the three-craft set.
        /// </summary>
        private int initCount;

        public Boss4Action1_1(Boss4Container container)
        {
            this.container = container;
            this.initCount = 1;
        }

        public void Init()
        {
            mover.Destinations = new RandomCruiseMove(
                new[] { baseLocation },
                new Size(0, 0),
                new AccelMoverParameter(2.0f, 0.02f, 0.02f),
                1
                );

            if (initCount == 0)
            {
                launchExecutor = new CommandExecutor(4)
                    .Wait(10)
                    .Command(() => container.LaunchCarrierCrafts(1))
                    .Wait(200);
                fireExecutor = new CommandExecutor(0)
                    .Wait(30)
                    .Command(() => weaponSystem.FireCenterTurretAutoAiming(0, 0, 6, 30))
                    .Wait(180)
                    .Command(() => weaponSystem.FireSideGuns(0, 6, 30))
                    .Wait(220)
                    ;
            }
            else if (initCount == 1)
            {
                launchExecutor = new CommandExecutor(4)
                    .Wait(10)
                    .Command(() => container.LaunchCarrierCrafts(2))
                    .Wait(230);
                fireExecutor = new CommandExecutor(0)
                    .Wait(20)
                    .Command(() => weaponSystem.FireCenterTurretAutoAiming(0, 0, 7, 30))
                    .Wait(260)
                    .Command(() => weaponSystem.FireSideGuns(0, 7, 28))
                    .Wait(240)
                    ;
            }
            else
            {
                launchExecutor = new CommandExecutor(4)
                    .Wait(10)
                    .Command(() => container.LaunchCarrierCrafts(3))
                    .Wait(250);
                fireExecutor = new CommandExecutor(0)
                    .Wait(30)
                    .Command(() => weaponSystem.FireCenterTurretAutoAiming(0, 30, 7, 25))
                    .Wait(230)
                    .Command(() => weaponSystem.FireSideGuns(0, 8, 25))
                    .Wait(160)
                    ;
            }

            // Bumped after building, so the next Init picks the following set.
            initCount++;
        }

        public bool Step()
        {
            mover.Update();

            // Exact float equality: the scripts stay frozen until the mover lands precisely on
            // baseLocation.
            if (mover.Location == baseLocation)
            {
                launchExecutor.Update();
                fireExecutor.Update();
            }

            // Completion follows the launch script alone; the fire script may still be partway
            // through.
            return launchExecutor.Done;
        }

        public void Terminate()
        {
        }
    }
}
