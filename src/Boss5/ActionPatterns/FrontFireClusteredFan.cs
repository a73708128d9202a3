/*
 * Boss attack pattern in which four front guns each sweep a fan of shots while the boss drifts
 * randomly around (240, 200) and fires its super cannon on every step. Init builds one command
 * script per gun and sets the random move target. Step advances the mover and every script, and
 * reports done once all four scripts are done.
 */
namespace sample.Boss5.ActionPatterns
{
    class FrontFireClusteredFan : ActionBase, IActionObject
    {
        CommandExecutor[] gunPrograms;
        WeaponSystems.FrontWeaponSystem fws;

        public FrontFireClusteredFan()
        {
            gunPrograms = new CommandExecutor[4];
            fws = weaponSystem.Front;
        }

        #region IActionObject メンバ

        public void Init()
        {
            int getTimeline(int i)
            {
                switch (i) 
                {
                    case 0:
                    case 1:
                        return 0;
                    case 2: case 3: 
                        return 120;
                    default: 
                        return 0;
                }
            }

            const int n = 10;
            const float angleIntvl = 20;

            for (int i = 0; i < gunPrograms.Length; i++)
            {
                var gun = fws.Guns[i];
                var gc = new CommandExecutor(3, getTimeline(i) + 1);
                
                // Guns 0 and 3 sweep with sign -1 and guns 1 and 2 with sign +1, so the two guns
                // of each pair sweep in opposite directions.
                int sign = (i == 0 || i == 3) ? -1 : 1;
                // center is the fan's first angle, chosen so the n shots are centered on 270. With
                // n = 10 and step 20, sign -1 starts at 360 and runs down to 180, while sign +1
                // starts at 180 and runs up to 360.
                float center = (-sign * angleIntvl * (n - 1)) / 2 + 270; 

                for (int j = 0; j < n; j++)
                {
                    // a is declared inside the loop, so each lambda captures that iteration's
                    // angle, just as gun is captured per outer iteration.
                    var a = center + sign * j * angleIntvl;
                    for (int k = 0; k < 3; k++)
                    {
                        // Each of the three shots per angle is re-aimed with its own random jitter
                        // around a and then fired, with a wait of 2 after each shot.
                        gc.Command(() => gun.RotateTo(0, new Angle(a + Functions.rand(-5, 5)), 180))
                            .Command(() => gun.Fire(0))
                            .Wait(2);
                    }
                }

                // Adds a wait of 120 after the last shot, before the script can report Done.
                gc.Wait (120);

                gunPrograms[i] = gc;
            }


            mover.Destinations = new MoveUtility.RandomMove(new MoveUtility.AccelMoverParameter(0.5f, 0.005f, 0.005f), new System.Drawing.PointF(240, 200), new System.Drawing.Size(64, 32));
        }

        public bool Step()
        {
            mover.Update();

            fws.AttackWithSuperCannon();

            bool allAttackComplete = true;
            foreach (var c in gunPrograms) {
                c.Update();
                // Every script is updated even after it is done, and the &= makes Step return true
                // only once all four report Done.
                allAttackComplete &= c.Done;
            }
            
            return allAttackComplete;
        }

        public void Terminate()
        {
        }

        #endregion
    }
}
