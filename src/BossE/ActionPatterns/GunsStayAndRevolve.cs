/*
 * Four guns each run their own scripted CommandExecutor while the body cruises back and forth
 * between two points. After a staggered wait, a gun turns to its start angle, starts a long burst
 * and holds for 90. It then sweeps 270 degrees in 10-degree steps, clockwise or counterclockwise
 * depending on the gun. Init resets the scripts and restarts the cruise, and Step reports done
 * only when all four scripts have finished.
 */
namespace sample.BossE.ActionPatterns
{
    using MoveUtility;

    class GunsStayAndRevolve : ActionBase, IActionObject
    {
        CommandExecutor[] gunCommands;

        public GunsStayAndRevolve()
        {
            gunCommands = new CommandExecutor[4];

            var initialAngles = new[] { new Angle(120), new Angle(60), new Angle(30), new Angle(150) };
            var initialWaits = new[] { 1, 21, 61, 41 };
            var fireIntervals = new[] { 90, 90, 90, 90 };

            var fireInterval = 1;
            var theta = 270;
            var delta = 10;
            var deltas = new[] { delta, -delta, -delta, delta };
            // (90 + 270 / 10) / 1 = 117 shots at interval 1, sized to match the 90 hold plus the
            // 27 rotation commands that follow it.
            int fireTimes = (fireIntervals[0] + (theta / delta)) / fireInterval;

            for (int i = 0; i < gunCommands.Length; i++)
            {
                var cmd = new CommandExecutor(1);

                cmd.Wait(initialWaits[i]);

                // These are loop-scoped locals, so each lambda captures its own gun and angle
                // rather than a variable shared across iterations.
                var gun = ws.SubGuns[i];
                var target = initialAngles[i];
                cmd.Command(() =>
                {
                    gun.RotateTo(0, target, 180);
                });

                cmd.Command(() =>
                {
                    gun.FireRepeatedly(0, fireTimes, fireInterval);
                });

                cmd.Wait(fireIntervals[i]);

                var delta2 = deltas[i];
                for (int j = 0; j < theta / delta; j++)
                {
                    // j starts at 0, so the first step re-targets the start angle. For gun 0 the
                    // targets run 120, 130, and so on up to 120 + 260.
                    var target2 = target + new Angle(delta2 * j);
                    cmd.Command(() =>
                    {
                        gun.RotateTo(0, target2, delta2);
                    });
                }

                gunCommands[i] = cmd;
            }
        }

        public void Init()
        {
            foreach (var cmd in gunCommands)
            {
                cmd.Reset();
            }

            mover.Destinations = new RandomCruiseMove(
                new[] { new System.Drawing.PointF(240f + 80f, 280f + 100f), new System.Drawing.PointF(240f - 80f, 280f + 100f) },
                new System.Drawing.Size(64, 64),
                new AccelMoverParameter(3f, 0.2f, 0.2f),
                int.MaxValue);
        }

        public bool Step()
        {
            mover.Update();

            bool done = true;
            foreach (var cmd in gunCommands)
            {
                cmd.Update();
                // This uses &= rather than a short-circuit test, so every executor is still
                // updated after one reports unfinished.
                done &= cmd.Done;
            }
            return done;
        }

        public void Terminate()
        {
        }
    }
}
