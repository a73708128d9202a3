/*
 * Runs a boss attack in which both front guns fire three-call volleys and two turrets fire once,
 * while the boss moves with a PlayerXTraceMove. Both scripts are built once in the constructor and
 * rewound on each Init. Step advances the mover and both scripts, and the pattern ends when the
 * gun script is done, whatever state the turret script is in.
 */
using System.Drawing;
using sample.MoveUtility;
using sample.Scenes;

namespace sample.NewBoss2.ActionPatterns
{
    class FireFrontGunsAndTurrets : ActionBase, IActionObject
    {
        private CommandExecutor gunProgram;
        private CommandExecutor turretProgram;
        
        public FireFrontGunsAndTurrets()
        {
            gunProgram = new CommandExecutor(5);
            gunProgram
                .Wait(30)
                .Command(() =>
                    {
                        ws.FrontGuns[0].Fire(0, 0);
                        ws.FrontGuns[0].Fire(3, 1);
                        ws.FrontGuns[0].Fire(6, 2);
                        ws.FrontGuns[1].Fire(0, 0);
                        ws.FrontGuns[1].Fire(3, 1);
                        ws.FrontGuns[1].Fire(6, 2);
                    })
                .Wait(50);

            turretProgram = new CommandExecutor(0);
            turretProgram
                .Wait(70)
                .Command(() =>
                    {
                        ws.Turrets[0].Fire(0);
                        ws.Turrets[1].Fire(0);
                    });
        }

        public void Init()
        {
            gunProgram.Reset();
            turretProgram.Reset();

            // Rotation starts in Init, which gives the turrets the 70-tick wait of their script to
            // turn before they fire.
            ws.Turrets[0].RotateToTarget(0, () => MyShip.PlayerShip, 1.0f, new Angle(0));
            ws.Turrets[1].RotateToTarget(0, () => MyShip.PlayerShip, 1.0f, new Angle(0));

            mover.Destinations = new PlayerXTraceMove(
                new AccelMoverParameter(1.0f, 0.02f, 0.05f),
                new PointF(240, 430),
                new Size(300, 32));
        }

        public bool Step()
        {
            mover.Update();
            gunProgram.Update();
            turretProgram.Update();

            return gunProgram.Done;
        }

        public void Terminate()
        {
            // Nothing.
        }
    }
}
