/*
 * One boss action: the mover trails the player's X inside a box while a scripted command program
 * fires. The program aims the centre cannon at the player and fires a 4-way spread, then waits 19
 * frames. It then splits both cannons 20 either side of the player and fires a spread from each,
 * and waits again. Init resets the script and sets the movement, and Step returns true once the
 * script has run out.
 */
using System.Drawing;

using sample.MoveUtility;

namespace sample.BossE.ActionPatterns
{
    internal class FireCannonBrokenLine : ActionBase, IActionObject
    {
        CommandExecutor attackProgram;

        public FireCannonBrokenLine()
        {
            var fireDelay = 19;
            var c1 = ws.CenterCannon;
            var c2 = ws.CenterCannon2;
            var intervalAngle = new Angle(5);
            var n = 4;

            // The script is built once; Init rewinds it so the same instance can be reused.
            this.attackProgram = new CommandExecutor(n);
            this.attackProgram
                .Command(()=>{
                    c1.RotateTo(0, GetAngleToPlayer(), 180);
                })
                .Command(()=>{
                    c1.FireNWay(0, n, intervalAngle);
                })
                .Wait(fireDelay)
                .Command(()=>{
                    // The angle is taken at execution time. For example, with the player at 90, c1
                    // turns to 70 and c2 to 110, bracketing the player rather than aiming at them.
                    var a = GetAngleToPlayer();
                    c1.RotateTo(0, new Angle(a.Value - 20), 180);
                    c2.RotateTo(0, new Angle(a.Value + 20), 180);
                })
                .Command(()=>{
                    c1.FireNWay(0, n, intervalAngle);
                    c2.FireNWay(0, n, intervalAngle);
                })
                .Wait(fireDelay);
        }

        public void Init()
        {
            this.attackProgram.Reset();
            // Movement is replaced on every Init, so each run starts a fresh player-X trace.
            mover.Destinations = new PlayerXTraceMove(
                new AccelMoverParameter(2, 0.2f, 0.2f),
                new PointF(240, 400),
                new Size(200, 20)
            );
        }

        /// <summary>
        /// The mover and script advance once per call, and the action reports completion only
        /// through the script's Done.
        /// </summary>
        public bool Step()
        {
            mover.Update();
            attackProgram.Update();
            return attackProgram.Done;
        }

        public void Terminate()
        {
        }
    }
}
