/*
 * Two attack patterns for BossE, each an action that Init restarts and Step drives once per frame,
 * returning whether it is done. Both script their shots with CommandExecutor programs and give the
 * mover a random wander area. FireFanClustered aims at the player and walks a five-step fan of
 * three-shot bursts across the center cannon and sub guns. FireCannonsAndGunsRevolving spins two
 * opposed cannons one way and a Y gun the other while firing N-way spreads at fixed intervals.
 */
using sample.Actions;
using System.Drawing;
using sample.MoveUtility;
namespace sample.BossE.ActionPatterns
{
    class FireFanClustered : ActionBase,IActionObject
    {
        CommandExecutor attackProgram;
        const int rapidFireInterval = 4;
        const int rapidFireTimes = 3;
        public FireFanClustered()
        {
            int count = 5;
            float interval = 20;
            // Centers the fan on the target: with 5 shots 20 apart, the first offset is
            // -(5-1)/2*20 = -40, giving -40, -20, 0, 20 and 40.
            Angle startAngleDiff = new Angle(-(count - 1) / 2.0f * interval);
            attackProgram = new CommandExecutor(rapidFireTimes)
            .Command(() => targetAngle = GetAngleToPlayer())
            .Command(()=>{
                // Pre-turns all guns to the first fan direction before its first burst.
                ws.CenterCannon.RotateTo(0, new Angle(targetAngle.Value + startAngleDiff.Value), 180);
                foreach(var n in ws.SubGuns){
                    n.RotateTo(0, new Angle(targetAngle.Value + startAngleDiff.Value), 180);
                }
            });
            for (int i = 0; i < count; i++)
            {
                // Declared inside the loop, so each Fire lambda captures its own offset;
                // targetAngle is a field read when the command runs, so each run fires around a
                // fresh aim. The wait of 4*3 = 12 frames covers a burst's three shots at 0, 4 and
                // 8.
                Angle angleDiff = new Angle(startAngleDiff.Value + i * interval);
                attackProgram
                    .Command(() => Fire(targetAngle + angleDiff))
                    .Wait(rapidFireInterval * rapidFireTimes + 0);
            }
        }
        public void Init()
        {
            attackProgram.Reset();
            mover.Destinations = new RandomMove(new AccelMoverParameter(2, 0.1f, 0.1f), new PointF(240, 400), new Size(200, 80));
        }
        void Fire(Angle angle)
        {
            ws.CenterCannon.FireRepeatedly(0, rapidFireTimes, rapidFireInterval);
            // Schedules a re-aim before each shot of the burst (delays 0, 4, 8), each with its own
            // random error from AddErrorAngle, so the three rounds scatter around the fan
            // direction.
            for (int i = 0; i < rapidFireTimes; i++)
                ws.CenterCannon.RotateTo(i * rapidFireInterval, AddErrorAngle(angle), 180);
            
            foreach (var n in ws.SubGuns)
            {
                n.FireRepeatedly(0, rapidFireTimes, rapidFireInterval);
                for (int i = 0; i < rapidFireTimes; i++)
                    n.RotateTo(i * rapidFireInterval, AddErrorAngle(angle), 180);
            }
        }
        Angle AddErrorAngle(Angle angle)
        {
            return new Angle(angle.Value + Functions.rand(-5, 6));
        }
        public bool Step()
        {
            mover.Update();
            attackProgram.Update();
            // The action ends when the scripted program finishes; the mover keeps the boss
            // wandering meanwhile.
            return attackProgram.Done;
        }

        public void Terminate()
        {
        }
        Angle targetAngle;
    }
    class FireCannonsAndGunsRevolving : ActionBase, IActionObject
    {
        CommandExecutor cannonProgram, gunProgram;
        const float cannonOmega = 1.5f;
        const float gunOmega = 2.2f;
        public FireCannonsAndGunsRevolving()
        {
            int cannonCount = 12;
            // Spreads 1.5 turns (360*1.5 = 540) at cannonOmega per frame over the 12 shots: 540 /
            // (1.5 * 12) = 30 frames between shots.
            int cannonFireTiming = (int)(360*1.5f / (cannonOmega * cannonCount));
            Angle cannonIntervalAngle=new Angle(12.5f);
            Angle gunIntervalAngle=new Angle(18);
            cannonProgram=new CommandExecutor(cannonFireTiming,1)
            .Command(()=>{
                ws.CenterCannon.FireNWay(0,4,cannonIntervalAngle);
                ws.CenterCannon2.FireNWay(0, 4, cannonIntervalAngle);
            })
            .Wait(cannonCount-1);
            gunProgram=new CommandExecutor(0,1)
            .Command(()=>{
                ws.CenterYGun.FireNWay(0,5,gunIntervalAngle);
            })
            .Wait(cannonCount-1);
        }
        public void Init()
        {
            // The two cannons start opposite (180 and 0) and turn at the same rate in Step, so
            // they stay opposite; the Y gun turns the other way, faster.
            ws.CenterCannon.RotateTo(0, new Angle(180), 180);
            ws.CenterCannon2.RotateTo(0,new Angle(0),180);
            ws.CenterYGun.RotateTo(0, new Angle(90), 180);
            cannonProgram.Reset();
            gunProgram.Reset();
            mover.Destinations=new RandomMove(new AccelMoverParameter(1, 0.1f, 0.1f), new PointF(240, 400), new Size(2*32, 2*32));
        }
        public bool Step()
        {
            mover.Update();
            ws.CenterCannon.Rotate(0, -cannonOmega);
            ws.CenterCannon2.Rotate(0, -cannonOmega);
            ws.CenterYGun.Rotate(0, gunOmega);
            cannonProgram.Update();
            gunProgram.Update();
            // Only the cannon program decides when the action ends; gunProgram's state is not
            // checked.
            return cannonProgram.Done;
        }

        public void Terminate()
        {
        }
    }
}
