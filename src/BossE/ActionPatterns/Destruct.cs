/*
 * A boss destruction sequence. Step drifts the wreck randomly around where it stood at Init and
 * advances three command programs: one waits 9 frames before each random middle explosion, one
 * waits 4 frames before each small puff, and a final one fires a seven-way ring of blasts followed
 * by three large splinter bursts 10 frames apart. Once the final program is Done, Step invokes the
 * kill callback passed to the constructor, while Step itself always returns false. All blast
 * positions are taken relative to mover.Location.
 */
using System;
using System.Drawing;

namespace sample.BossE.ActionPatterns
{
    class Destruct : ActionBase, IActionObject
    {
        /// <summary>
        /// Subtracted from every effect's vertical speed so that debris from all blast types drifts
        /// the same way.
        /// </summary>
        const float vWind = 8f;
        /// <summary>
        /// Per-blast debris used by ThrowSplinters: 6 to 8 pieces from an 8 by 8 area, with scale
        /// left at the defaults of 0.5 to 0.8.
        /// </summary>
        SplinterParameter spParameter = new SplinterParameter(
            new Splinter.Type[] { Splinter.Type.MiddleDarkGray, 
                Splinter.Type.MiddleGray, 
                Splinter.Type.Pipe },
            6, 8,
            splinterAreaWidth:8, splinterAreaHeight:8);
        CommandExecutor finalExplosionProgram;
        CommandExecutor explosionProgram;
        CommandExecutor miniExplosionProgram;
        Action kill;
        public Destruct(Action kill)
        {
            this.kill = kill;
            explosionProgram = new CommandExecutor(0);
            explosionProgram
                .Wait(9)
                .Command(RandomMiddleBomb);
            miniExplosionProgram = new CommandExecutor(0);
            miniExplosionProgram
                .Wait(4)
                .Command(() =>
                {
                    PointF point = BombLocation();
                    new BombEffect2(point.X, point.Y, Functions.rand(-10, 11) / 10f, -vWind);
                    SoundManager.PlaySE(SoundManager.SEType.Small01);
                });
            finalExplosionProgram = new CommandExecutor(1, 300);
            finalExplosionProgram
                .Command(() =>
                {
                    // Seven blasts 360/7, about 51.4 degrees, apart, each shifted by a random
                    // offset.
                    for (var angle = 0; angle < 7; angle++)
                    {
                        Bomb5(360f / 7 * angle + Functions.rand(-10, 11));
                    }
                    SoundManager.PlaySE(SoundManager.SEType.Large01);
                })
                .Command(ThrowSplinters2)
                .Wait(10)
                .Command(ThrowSplinters2)
                .Wait(10)
                .Command(ThrowSplinters2);
        }

        public void Init()
        {
            // The drift range is centred on the current location, so the wreck shakes in place
            // within a 48 by 24 range.
            mover.Destinations = new MoveUtility.RandomMove(new MoveUtility.AccelMoverParameter(1f, 0.01f, 0.01f), mover.Location, new Size(48, 24));
            Splinter.SetScrollSpeed(6f);
        }
        /// <summary>
        /// Offsets come from rand(-16, 17) in x and rand(0, 65) in y, so blasts land only on the
        /// positive-y side of the centre.
        /// </summary>
        PointF BombLocation()
        {
            float x, y;
            x = mover.Location.X + Functions.rand(-16, 17);
            y = mover.Location.Y + Functions.rand(0, 65);
            return new PointF(x, y);
        }
        void ThrowSplinters(float x, float y)
        {
            var spThrower = new SplinterThrower(x, y, 30f, spParameter.SplinterTypes,
                spParameter.SplinterGenerateArea.Width, spParameter.SplinterGenerateArea.Height,
                spParameter.ScaleMin, spParameter.ScaleMax,
                spParameter.NumberOfSplintersMin, spParameter.NumberOfSplintersMax, 100f);
        }
        /// <summary>
        /// Heavier debris than ThrowSplinters: 24 to 25 pieces from a 24 by 48 area, placed 16
        /// further in y than the centre.
        /// </summary>
        void ThrowSplinters2()
        {
            new SplinterThrower(mover.Location.X, mover.Location.Y + 16, 30f,
                new Splinter.Type[] { Splinter.Type.MiddleGray, Splinter.Type.MiddleDarkGray, 
                    Splinter.Type.LargeGray, Splinter.Type.Pipe },
                24, 48, 0.5f, 0.8f, 24, 25, altitude: 100f);
        }
        void RandomMiddleBomb()
        {
            int random = Functions.rand(4);
            // Each case produces a different blast shape, and the same middle-explosion sound
            // follows any of them.
            switch (random)
            {
                case 0:
                    Bomb1();
                    break;
                case 1:
                    Bomb2(BombLocation());
                    break;
                case 2:
                    Bomb3();
                    break;
                case 3:
                    Bomb4();
                    break;
            }
            SoundManager.PlaySE(SoundManager.SEType.Middle01);
        }
        void Bomb1()
        {
            float x, y;
            x = mover.Location.X + Functions.rand(-16, 17);
            y = mover.Location.Y + Functions.rand(-32, 33);

            float unitVel = 1f;
            // The range 160 to 380 degrees is 110 degrees either side of 270, so the wind
            // direction never falls between 20 and 160.
            int direct = Functions.rand(160, 381);
            float windX = 2f * Functions.Cos(direct);
            float windY = 2f * Functions.Sin(direct);
            for (var i = 0; i < 6; i++)
            {
                float vel = unitVel + Functions.rand(10, 60) / 100f;
                // Six puffs roughly 60 degrees apart, each carried by the shared wind.
                int di = i * 60 + Functions.rand(-10, 10);
                float vx = Functions.Cos(di) * vel + windX;
                float vy = Functions.Sin(di) * vel - vWind + windY;
                new BombEffect2(Functions.rand(3), x, y, vx, vy, Functions.rand(120, 150) / 100f);
            }
            // A larger centre puff that moves with the wind alone.
            new BombEffect2(5, x, y, windX, windY - vWind, 1.75f);
            ThrowSplinters(x, y);
        }
        void Bomb2(PointF location)
        {
            var centerX = location.X;
            var centerY = location.Y;
            int direct = Functions.rand(160, 381);
            float vel = 3f;
            int amountBomb = Functions.rand(5, 9);
            for (var i = 0; i < amountBomb; i++)
            {
                // All blasts share one direction while vel grows by 1 for each, so they string out
                // into a line.
                float vx = vel * Functions.Cos(direct);
                float vy = vel * Functions.Sin(direct) - vWind;
                new BombEffect2(i * 2, centerX, centerY, vx, vy, Functions.rand(120, 150) / 100f);
                vel++;
            }
            ThrowSplinters(centerX, centerY);
        }
        void Bomb3()
        {
            var location = BombLocation();
            new BombEffect2(0, location.X, location.Y, 0, -vWind, Functions.rand(140, 180) / 100f, 1.1f, BombType.small1);
            ThrowSplinters(location.X, location.Y);
        }
        void Bomb4()
        {
            int amountBomb = Functions.rand(6, 10);
            int direction = Functions.rand(2) == 0 ? 1 : -1;
            int direct = Functions.rand(160, 381);
            float degree = 5f;
            // For example, with direction 1 and 7 blasts, 1*6/2*5 = 15, so the blasts run from
            // direct+15 to direct+45 in 5-degree steps. With an even count the integer division
            // drops the half, so 6 blasts give 10.
            float firstDirection = direct + direction * (amountBomb - 1) / 2 * degree;
            var location = BombLocation();
            float vel = 3f;
            for (var i = 0; i < amountBomb; i++)
            {
                float direction2 = firstDirection + direction * degree * i;
                float vx = vel * Functions.Cos(direction2);
                float vy = vel * Functions.Sin(direction2) - vWind;
                new BombEffect2(0, location.X, location.Y, vx, vy, Functions.rand(120, 160) / 100f);
                vel += 0.5f;
            }
            ThrowSplinters(location.X, location.Y);
        }
        void Bomb5(float direction)
        {
            float vel = Functions.rand(150, 200) / 100f;
            int len = Functions.rand(64, 80);
            float x = mover.Location.X + len * Functions.Cos(direction);
            // The y terms are scaled by 0.6, which flattens the ring into an ellipse.
            float y = mover.Location.Y + len * Functions.Sin(direction) * 0.6f;
            float vx = vel * Functions.Cos(direction);
            float vy = vel * Functions.Sin(direction) * 0.6f;
            // 30 effects are lined up along the ray, with the i-th placed i velocity steps out.
            for (var i = 0; i < 30; i++)
            {
                new BombEffect2(0, i * 2, x + vx * i, y + vy * i, 50, 40,
                    Functions.rand(-10, 11) / 10f, -8f, 0f, Functions.rand(150, 180) / 100f, 1.05f, 100f - i * 1f, BombType.small1);
            }
        }

        public bool Step()
        {
            mover.Update();
            explosionProgram.Update();
            miniExplosionProgram.Update();
            finalExplosionProgram.Update();
            if (finalExplosionProgram.Done)
            {
                // Step still returns false after this, so the action can end only through what
                // kill does.
                kill.Invoke();
            }
            return false;
        }

        public void Terminate()
        {
        }
    }
}
