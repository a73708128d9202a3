/*
 * Mid-size enemy that flies in a straight line at a fixed speed along its starting direction and
 * fires aimed fan bursts at the player. The constructor sets per-stage parameters, places three
 * hit boxes and keeps the sprite hidden until initialAction runs. act1 is the per-tick hook: it
 * moves, may fire, re-places the boxes, and kills the craft once it has entered and then left the
 * screen. updateGraphic copies the position and hit flash to the sprite.
 */
using System;
using System.Drawing;

namespace sample
{
    class MidEnemy6 : MidEnemyA
    {
        const float OUT_WIDTH = 96;
        const float OUT_HEIGHT = 96;
        const int N_RECTS = 3;
        float vx, vy, vel;
        Sprite graphic;
        float direction;
        bool isFrameIned = false;
        int nWay;
        float fireSpace;
        int attackInterval, attackCounter, nAttack;
        EnBulletType bType;
        float bulletVel;
        Splinter.Type[] spType =
            new Splinter.Type[]{Splinter.Type.LargeGray, 
                                Splinter.Type.MiddleRed, 
                                Splinter.Type.MiddleDarkGray,
                                Splinter.Type.MiddleGray,
                                Splinter.Type.Pipe};

        public MidEnemy6(int delay, float x, float y, float direction)
            : base(N_RECTS, 300, delay,
                   new SizeF(OUT_WIDTH, OUT_HEIGHT))
        {
            this.x = x;
            this.y = y;
            this.direction = direction;
            setParams();

            graphic = new Sprite(x, y, 25f, Sprite.MidEnemy6, 0, direction);
            graphic.Visible = false;
            this.initialAction = () =>
            {
                graphic.Visible = true;
            };

            collisionOffsets[0] = new PointF(-16, -18);
            collisionOffsets[1] = new PointF(-16, 18);
            collisionOffsets[2] = new PointF(19, 0);

            collisionSize[0] = new SizeF(24, 24);
            collisionSize[1] = new SizeF(24, 24);
            collisionSize[2] = new SizeF(16, 16);
            setCollision();
            updateCollisionPosition(direction);
            action = act1;
            onDraw = updateGraphic;
        }

        /// <summary>
        /// Stage 2 gives one burst. Stages 4 and 5 give three bursts, or one on Easy. Any other
        /// stage leaves vel, nWay, nAttack and attackInterval at zero, so the craft neither moves
        /// nor fires.
        /// </summary>
        void setParams()
        {
            int level = Scenes.Scene.Level;
            switch (level)
            {
                case 2:
                    vel = 5; nWay = 3;
                    fireSpace = 30; attackInterval = 10; attackCounter = 0;
                    nAttack = 1;
                    break;

                case 4:
                case 5:
                    vel = 5; nWay = 3;
                    fireSpace = 35; attackInterval = 12; attackCounter = 0;
                    nAttack = GameVariables.Level == GameLevel.Easy ? 1 : 3;
                    break;
            }

            // This runs after the switch because it needs vel. direction never changes, so the
            // velocity stays constant for the craft's life.
            vx = vel * Functions.Cos(direction);
            vy = vel * Functions.Sin(direction);

            armor = 3;
            ef = 2000;
            bType = EnBulletType.normal;
            bulletVel = Enemy.nBulletVel;
        }

        void act1()
        {
            // The flash flag is saved and cleared each tick, so updateGraphic shows pattern 1 only
            // on ticks where something sets it again.
            previousFlash = flashFlag;
            flashFlag = false;

            move();
            attack();

            updateCollisionPosition(direction);

            // Latches once the craft is on screen, so spawning off screen does not trigger the
            // frame-out death.
            if (!isFrameIned && isFrameIn()) isFrameIned = true;
            if (isFrameIned && isFrameOut())
            {
                Die();
            }
        }

        void move()
        {
            this.x += vx;
            this.y += vy;
        }

        void attack()
        {
            if (nAttack > 0)
            {
                // attackCounter starts at 0, so the first burst comes only after attackInterval
                // counted ticks.
                if (attackCounter >= attackInterval)
                {
                    nAttack--; attackCounter = 0;
                    // Centres the fan on the aim at the player. With nWay 3 and fireSpace 30, the
                    // shots go at aim - 30, aim and aim + 30.
                    float first_direction =
                        ((((nWay - 1) / 2f) * -fireSpace)
                        + Functions.Atan(MyShip.point.Y - this.y, MyShip.point.X - this.x));

                    for (int i = 0; i < nWay; i++)
                    {
                        Fire(first_direction, bulletVel, bType);
                        first_direction += fireSpace;
                    }
                }
                else
                {
                    // Ticks are counted only while on screen, and the firing tick resets the
                    // counter without counting.
                    if (isFrameIned) attackCounter++;
                }
            }
        }

        void updateGraphic()
        {
            graphic.X = x;
            graphic.Y = y;
            // Pattern 1 is the hit-flash frame.
            graphic.pattern = flashFlag ? 1 : 0;
        }

        public override void onDestroyed()
        {
            // Five bomb effects with random direction and size.
            for (int i = 0; i < 5; i++)
                new BombEffect2(i, x, y, Functions.rand(0, 360), 1 + Functions.rand(0, 30) / 10f, 1.5f + Functions.rand(0, 5) / 10f);

            SoundManager.PlaySE(SoundManager.SEType.Middle01);
            GameVariables.addScore(ef);
            // ef is the 2000 set in setParams.
            Medal.countUp(x, y);

            throwSplinters(x, y, 25, spType, 60, 60, defaultSplinterScaleMin, defaultSplinterScaleMax, 12, 17);

            Die();
        }

        protected override bool outOfSafezone()
        {
            return isFrameIn();
        }

        /// <summary>
        /// Replaces the base Die: marks the craft dead and disposes its own sprite.
        /// </summary>
        protected override void Die()
        {
            deadFlag = true;
            this.graphic.Dispose();
        }
    }
}
