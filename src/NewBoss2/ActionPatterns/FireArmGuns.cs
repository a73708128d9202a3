/*
 * A boss action that turns Arms[0] and Arms[1] to 240 and 300 degrees, drifts around (240, 420)
 * and runs one program of paired arm shots 40 frames apart, ending when that program is Done.
 * Terminate turns both arms back to 270.
 */
using System.Drawing;
using sample.MoveUtility;

namespace sample.NewBoss2.ActionPatterns
{
    //腕についた4つの砲台で弾幕
    class FireArmGuns : ActionBase, IActionObject
    {
        CommandExecutor attackProgram;
        public void Init()
        {
            attackProgram = new CommandExecutor(4, 120);
            attackProgram.Command(() =>
            {
                ws.Arms[0].FireToPlayer(0, new Angle(5));
                ws.Arms[1].FireToPlayer(0, new Angle(5));
            }).Wait(40);

            mover.Destinations = new RandomMove(new AccelMoverParameter(1f, 0.02f, 0.05f), new PointF(240, 420), new Size(50, 32));
            ws.Arms[0].RotateTo(new Angle(240), 0.5f);
            ws.Arms[1].RotateTo(new Angle(300), 0.5f);
        }

        public bool Step()
        {
            mover.Update();
            attackProgram.Update();
            return attackProgram.Done;
        }

        public void Terminate()
        {
            ws.Arms[0].RotateTo(new Angle(270), 0.5f);
            ws.Arms[1].RotateTo(new Angle(270), 0.5f);
        }
    }
}
