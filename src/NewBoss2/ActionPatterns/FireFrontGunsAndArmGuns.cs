/*
 * Moves on a RandomMove around (240, 430) and holds fire for 70 steps. It then runs a program that
 * fires both arms and both front guns, and finishes when the program reports Done. The program is
 * built once in the constructor and rewound by Reset in Init. Init swings the arms to 225 and 315
 * degrees, and Terminate turns both back to 270.
 */
using System.Drawing;

namespace sample.NewBoss2.ActionPatterns
{
    class FireFrontGunsAndArmGuns : ActionBase, IActionObject
    {
        CommandExecutor attackProgram;
        int initialWait;

        public FireFrontGunsAndArmGuns()
        {
            // 90 + 90 + 90 gives 270 degrees, the same angle that Terminate returns the arms to.
            Angle targetAngle = new Angle(90f + 90f + 90f);

            attackProgram = new CommandExecutor(16);
            attackProgram
                .Command(delegate()
                {
                    ws.Arms[0].Fire(0, targetAngle);
                    ws.Arms[1].Fire(0, targetAngle);
                    ws.FrontGuns[0].Fire(0, 0);
                    ws.FrontGuns[0].Fire(3, 1);
                    ws.FrontGuns[0].Fire(6, 2);
                    ws.FrontGuns[1].Fire(0, 0);
                    ws.FrontGuns[1].Fire(3, 1);
                    ws.FrontGuns[1].Fire(6, 2);
                })
                .Wait(5);
        }
        #region IAction メンバ

        public void Init()
        {
            attackProgram.Reset();

            ws.Arms[0].RotateTo(new Angle(225f), 1f);
            ws.Arms[1].RotateTo(new Angle(315f), 1f);

            mover.Destinations = new MoveUtility.RandomMove(
                new MoveUtility.AccelMoverParameter(1f, 0.02f, 0.05f),
                new PointF(240, 430), new Size(120, 32));

            initialWait = 70;
        }

        public bool Step()
        {
            // With initialWait at 70, steps 1 to 70 only move, and the 71st step is the first to
            // run the attack program.
            if (initialWait > 0) {
                initialWait --;

                mover.Update();

                return false;
            }
            else {
                mover.Update();

                attackProgram.Update();
                return attackProgram.Done;
            }
        }

        public void Terminate()
        {
            ws.Arms[0].RotateTo(new Angle(270f), 1f);
            ws.Arms[1].RotateTo(new Angle(270f), 1f);
        }

        #endregion
    }

}
