/*
 * Moves the boss in two legs and runs its turret attacks. Init aims the mover at a spot near (240,
 * 400) and builds the attack programs. Step advances movement and attacks each frame. When the
 * first leg finishes, Step retargets to y = 100 at the current X and scatters mines. Step returns
 * true only after that second leg is done.
 */
using System.Drawing;
using sample.MoveUtility;

namespace sample.Boss4
{
    class Boss4Action2_2 : Boss4ActionBase, IActionObject
    {
        public void Init()
        {
            mover.Destinations = new RandomCruiseMove(new PointF[]{
                new PointF(240+0,400)}
                , new Size(48, 32)
                , new AccelMoverParameter(2f, 0.04f, 0.04f), 1);

            isMovingToCenter = true;

            CommandExecutor mainAttack
                = new CommandExecutor(0)
                    .Command(() => weaponSystem.FireCenterTurret())
                    .Wait(50)
                    ;
            
            // This program runs once. After its wait it turns on turret auto-aiming and replaces
            // attackExecutor with mainAttack, so later Step calls update mainAttack instead.
            attackExecutor
                = new CommandExecutor(0)
                    .Wait(65)
                    .Command(() =>
                            {
                                weaponSystem.SetCenterTurretAutoAiming();
                                attackExecutor = mainAttack;
                            })
                    ;
        }

        bool isMovingToCenter;
        CommandExecutor attackExecutor;

        public bool Step()
        {
            mover.Update();
            attackExecutor.Update();

            if (isMovingToCenter)
            {
                if (mover.AllMoveDone)
                {
                    isMovingToCenter = false;

                    //次の移動先
                    mover.Destinations = new RandomCruiseMove(new PointF[]{
                new PointF(mover.Location.X,100)}
                        , new Size(0, 0)
                        , new AccelMoverParameter(2f, 0.04f, 0.04f), 1);
                    weaponSystem.DisperseMines(30,2,35);
                }
                // The first leg never ends the action, not even on the frame where it finishes.
                return false;
            }
            else
            {
                return mover.AllMoveDone;
            }
        }

        public void Terminate()
        {
            //なし
        }
    }
}
