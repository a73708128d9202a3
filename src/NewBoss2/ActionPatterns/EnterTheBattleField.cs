/*
 * Sets the mover on a RandomCruiseMove toward the single point (240, 360) and, on each Step, runs
 * a command program that fires both front guns. Control passes onward through transitToNextState
 * once all movement is done, not through Step's return value.
 */
using System.Drawing;

namespace sample.NewBoss2.ActionPatterns
{
    class EnterTheBattleField : ActionBase, IActionObject
    {
        private CommandExecutor gunProgram;

        #region IAction メンバ

        public void Init()
        {
            mover.Destinations = new MoveUtility.RandomCruiseMove(
                new PointF[] { new PointF(240, 360) }, new Size(8,8),
                new MoveUtility.AccelMoverParameter(1f, 0.02f, 0.02f),
                1);

            // A new executor is built on every Init, so re-entering the action starts the firing
            // program from its beginning.
            gunProgram = new CommandExecutor(0);
            gunProgram
                .Command(delegate()
                {
                    ws.FrontGuns[0].Fire(0, 0);
                    ws.FrontGuns[0].Fire(3, 1);
                    ws.FrontGuns[0].Fire(6, 2);
                    ws.FrontGuns[1].Fire(0, 0);
                    ws.FrontGuns[1].Fire(3, 1);
                    ws.FrontGuns[1].Fire(6, 2);
                })
                .Wait(5);
        }

        public bool Step()
        {
            mover.Update();

            gunProgram.Update();


            if (mover.AllMoveDone) {
                transitToNextState();
            }

            return false;
        }

        public void Terminate()
        {
        }

        #endregion
    }
}
