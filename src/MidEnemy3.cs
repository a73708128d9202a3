/*
 * A mid-size enemy that starts at y = 560 and moves toward lower y at 2 per frame. It opens three
 * hatches in turn and fires pairs of bullets aimed at MyShip.point from each one. It is removed
 * once y is under -80. Action1 runs movement, attack timing and hatch animation each frame, and
 * Draw copies the position and hit flash onto the main sprite. When destroyed it adds score and a
 * medal, throws splinters and disposes its sprites.
 */
using System;
using System.Drawing;
using sample.Scenes;
using sample.MoveUtility;
using sample.Boss4;

namespace sample
{
    class MidEnemy3 : MidEnemyA
    {
        private const int ANIMATION_INTERVAL = 5;
        private const int FIRE_INTERVAL = 10;
        private const float VELOCITY = 2f;
        private const int OUT_WIDTH = 70;
        private const int OUT_HEIGHT = 80;

        private Sprite graphic;
        private Sprite[] hatchs;
        private int[] animationCounters;

        private int attackCounter;
        protected int attackInterval;

        public MidEnemy3(int delay, int x)
            : this(300, delay, x)
        {
        }

        float bulletVel = nBulletVel;
        Splinter.Type[] spType =
                new Splinter.Type[]{Splinter.Type.LargeGray,Splinter.Type.MiddleDarkGray
                            ,Splinter.Type.MiddleBlue,Splinter.Type.MiddleGray,Splinter.Type.Pipe};

        /// <summary>
        /// The body is hidden until initialAction runs.
        /// </summary>
        public MidEnemy3(int priority, int delay,int x)
            : base(2, priority, delay, new SizeF(OUT_WIDTH, OUT_HEIGHT))
        {
            this.x = x;
            this.y = 560;

            graphic = new Sprite( x, y, 20, Sprite.MidEnemy3, 0);

            hatchs = new Sprite[3];
            animationCounters = new int[hatchs.Length];
            for (int i = 0; i < hatchs.Length; i++)
            {
                // Hatch i sits at an offset of 13 - 7i on Y (13, 6 and -1). FireFromHatch uses the
                // same offsets for its bullet origins.
                hatchs[i] =
                    new Sprite( x, y + 13 - i * 7,
                        21, Sprite.MidEnemy3, 2, false);
                hatchs[i].Degree = -90f;

                animationCounters[i] = 0;
            }

            graphic.Degree = -90f;
            graphic.Visible = false;

            initialAction = delegate
            {
                graphic.Visible = true;
            };

            this.collisionOffsets[0] = new PointF( 0,9f);
            this.collisionOffsets[1] = new PointF(0,36.5f);

            this.collisionSize[0] = new SizeF(30, 118);
            this.collisionSize[1] = new SizeF(110, 35);
            setCollision();

            SetParams();

            this.action = new Action(this.Action1);
            this.onDraw = new Action(this.Draw);
        }

        protected void SetParams()
        {
            this.armor = 25f;
            this.ef = 5000;
            this.attackCounter = 30;
            this.attackInterval = 60;

            // Levels 3 and 5 lower armor from 25 to 22; every other level keeps the defaults.
            switch (Scene.Level)
            {
                case 3:
                case 5:
                    this.armor = 22;
                    break;
                case 1:
                case 2:
                case 4:
                default:
                    break;
            }
        }

        private void Action1()
        {
            Move();
            Attack();
            Animation();

            //削除
            if ((y < -80))
            {
                // Die is called directly here, so leaving this way adds no score.
                Die();
            }
        }

        private void Move()
        {
            // Hatch sprites move here, but the body sprite only follows in Draw.
            y -= VELOCITY;
            foreach (Sprite hatch in this.hatchs)
            {
                hatch.Y -= VELOCITY;
            }

            updateCollisionPosition(0f);
        }

        /// <summary>
        /// ハッチを順番に開いて弾を撃つ
        /// </summary>
        private void Attack()
        {
            for (int i = 0; i < hatchs.Length; i++)
            {
                // With attackInterval 60 and FIRE_INTERVAL 10, hatch 0 opens at count 45 and fires
                // at 60, hatch 1 at 55 and 70, and hatch 2 at 65 and 80. Firing hatch 2 resets the
                // count to 0. Because the count starts at 30, the first volley comes sooner than
                // later ones.
                if (attackCounter == attackInterval + i * FIRE_INTERVAL - 15)
                {
                    OpenHatch(i);
                }
                else if (attackCounter == attackInterval + i * FIRE_INTERVAL)
                {
                    FireFromHatch(i);
                    if (i == hatchs.Length - 1)
                    {
                        attackCounter = 0;
                    }
                }
            }

            // The attack timer only runs once the enemy is below y = 480, so nothing is opened or
            // fired before that.
            if (y < 480)
            {
                attackCounter++;
            }
        }

        private void OpenHatch(int hatchNumber)
        {
            hatchs[hatchNumber].pattern = 7;
        }

        private void FireFromHatch(int hatchNumber)
        {
            // When y is under 120, hatches still open and the cycle still resets, but no bullets
            // are fired.
            if (y < 120)
            {
                return;
            }

            float deltaX = 5f;
            float deltaY = 13 - hatchNumber * 7;
            PointF mShip = MyShip.point;
            // Both bullets use the angle from the enemy's centre X, not from their own ±5 origins,
            // so the pair travels in parallel.
            Fire(Functions.Atan(mShip.Y - (y + deltaY), mShip.X - x), bulletVel, EnBulletType.normal, new PointF(x + deltaX, y + deltaY));
            Fire(Functions.Atan(mShip.Y - (y + deltaY), mShip.X - x), bulletVel, EnBulletType.normal, new PointF(x - deltaX, y + deltaY));
        }

        /// <summary>
        /// アニメーション
        /// </summary>
        private void Animation()
        {
            for (int i = 0; i < hatchs.Length; i++)
            {
                // An opened hatch at pattern 7 drops one pattern every 6 frames: the counter goes
                // 0 to 5, then the next frame steps and resets it. It reaches pattern 2 after 30
                // frames and then stays there.
                if (hatchs[i].pattern > 2)
                {
                    if (animationCounters[i] == ANIMATION_INTERVAL)
                    {
                        hatchs[i].pattern--;
                        animationCounters[i] = 0;
                    }
                    else
                    {
                        animationCounters[i]++;
                    }
                }
            }
        }

        private void Draw()
        {
            graphic.X = x;
            graphic.Y = y;

            if (flashFlag)
            {
                graphic.pattern = 1;
            }
            else
            {
                graphic.pattern = 0;
            }
        }

        public override void onDestroyed()
        {
            middleExplosion();
            GameVariables.addScore(ef);

            Medal.countUp(x, y);
            //パーツスプリッター
            throwSplinters(x, y, 25f, spType, 50f, 60f, defaultSplinterScaleMin, defaultSplinterScaleMax, 15, 21);


            Die();
        }

        protected override bool outOfSafezone()
        {
            // Returns true at y 480 or less; the attack count starts only under 480.
            return (y <= 480);
        }

        protected override void Die()
        {
            deadFlag = true;
            graphic.Dispose();
            for (int i = 0; i < hatchs.Length; i++)
            {
                hatchs[i].Dispose();
            }
        }
    }
}
