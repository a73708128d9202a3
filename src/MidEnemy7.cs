/*
 * Drives an enemy through three phases chained by swapping the action delegate: act01 slides it in
 * and brakes it to a halt, act02 holds position while firing a nine-way cannon fan and four-gun
 * bursts, and act03 accelerates it away until it leaves the frame and dies. The counter field is
 * shared between phases: act02 uses it to time the stay, and onDestroyed resets it so destruct can
 * reuse it as the explosion timer. The draw hook, updateGraphics, places the body and both arm
 * sprites from the current x and y on every draw.
 */
using System;
using System.Drawing;

namespace sample {
    class MidEnemy7 : MidEnemyA {
        const int N_ARMS = 2;
        /// <summary>
        /// 128 plus two 19-unit margins, giving 166, passed to the base constructor inside the
        /// SizeF.
        /// </summary>
        const float OUT_WIDTH = 128f + 2 * 19;
        const float OUT_HEIGHT = 137f;

        private int N_GUNS = 4;

        float vy, ay;
        Sprite[] arms;
        PointF[] armOffsets;
        Sprite graphic;
        /// <summary>
        /// Splinter kinds handed to throwSplinters each time destruct scatters debris.
        /// </summary>
        Splinter.Type[] spType = {
                Splinter.Type.LargeBrown,
                Splinter.Type.LargeGray,
                Splinter.Type.MiddleBrown,
                Splinter.Type.MiddleDarkGray,
                Splinter.Type.MiddleGray,
                Splinter.Type.Pipe};

        float cannonBulletVel;
        EnBulletType cannonBulletType;
        float gunBulletVel;
        EnBulletType gunBulletType;

        int nWay;
        float waySpace;
        PointF[] gunOffsets;
        float[] gunAngles;
        int cannonCounter;

        int gunCounter1;
        int gunCounter2;

        int cannonInterval;
        int gunInterval;

        int gunRapidCounter;
        int gunRapidNum;
        int gunRapidInterval;

        int counter;
        int limit;

        /// <summary>
        /// The enemy enters from y 550, moving down the screen at 3 per frame.
        /// </summary>
        public MidEnemy7(int delay, float x) : base(2, 300, delay, new SizeF(OUT_WIDTH, OUT_HEIGHT)) {
            this.x = x;
            y = 550f;

            vy = -3f;
            // ay stays 0 until act01 sees y at or below 420, so the entry speed is constant until
            // then.
            ay = 0;

            setParams();

            graphic = new Sprite(x, y, 25, Sprite.MidEnemy7, 0);
            armOffsets = new PointF[N_ARMS];
            arms = new Sprite[N_ARMS];

            armOffsets[0] = new PointF(-56f, 14f);
            armOffsets[1] = new PointF(56f, 14f);

            // Each arm sits at the body position plus its fixed offset; updateGraphics keeps it
            // there as the body moves.
            arms[0] = new Sprite(x + armOffsets[0].X, y + armOffsets[0].Y, 25, Sprite.MidEnemy7, 1);
            arms[1] = new Sprite(x + armOffsets[1].X, y + armOffsets[1].Y, 25, Sprite.MidEnemy7, 2);

            // Both hit rectangles are filled in before setCollision is called.
            collisionOffsets[0] = new PointF(0, -8f);
            collisionOffsets[1] = new PointF(0, 35f);
            collisionSize[0] = new SizeF(144, 48);
            collisionSize[1] = new SizeF(112, 41);

            setCollision();

            gunOffsets = new PointF[N_GUNS];
            gunOffsets[0] = new PointF(-54f, -48f);
            gunOffsets[1] = new PointF(-48f, -49f);
            gunOffsets[2] = new PointF(48f, -49);
            gunOffsets[3] = new PointF(54f, -48f);
            
            gunAngles = new float[N_GUNS];
            // The left pair fires at 255 and the right pair at 285, 15 degrees either side of 270,
            // which is also the centre of the cannon fan.
            gunAngles[0] = 255;
            gunAngles[1] = 255;
            gunAngles[2] = 285;
            gunAngles[3] = 285;


            // Starts in the entry phase; the draw hook keeps the sprites on the current position.
            action = new Action(act01);
            onDraw = new Action(updateGraphics);
        }

        void setParams() {
            // Only level 2 assigns these fields; at any other level they keep their prior values,
            // which for this class's timers and counts is the C# default of zero.
            if (Scenes.Scene.Level == 2) {
                armor = 160;
                ef = 25000;
                
                cannonBulletVel = nBulletVel;
                cannonBulletType = EnBulletType.normal;

                gunBulletVel = nBulletVel;
                gunBulletType = EnBulletType.normal;

                nWay = 9;
                waySpace = 20f;

                counter = 0;
                // act02 lasts limit frames, here 600, before the exit begins.
                limit = 600;

                cannonCounter = 0;
                // cAttack1 fires once the counter has counted up to 120 and then restarts at 0, so
                // one fan goes out every 121 frames.
                cannonInterval = 120;

                gunCounter1 = 0;
                gunCounter2 = 0;
                
                gunInterval = 5;

                gunRapidCounter = 0;
                // gAttack1 waits 80 frames, then fires every sixth frame (interval 5 plus the
                // firing frame) for 5 shots, a 30-frame burst, so the whole cycle repeats every
                // 110 frames.
                gunRapidNum = 5;
                gunRapidInterval = 80;
            }
        }

        /* Coming in from top */
        void act01() {
            // Position moves before velocity changes, so a newly set acceleration only affects the
            // following frame's step.
            y += vy;
            vy += ay;

            update();

            // Once y reaches 420, a +0.1 acceleration cuts the -3 speed to zero over about 30
            // frames; the ay == 0 test makes this happen once.
            if (y <= 420f && ay == 0) {
                ay = 0.1f;
            }

            // vy at or above zero means the descent has stopped; velocity and acceleration are
            // zeroed so no overshoot carries into the hold phase.
            if (vy >= 0) {
                vy = 0;
                ay = 0;
                action = new Action(act02);
            }
        }

        void act02() {
            update();

            cAttack1();
            gAttack1();

            counter++;

            // After limit frames, an ay of -0.1 starts the exit, moving on in the same direction
            // as the entry.
            if (counter >= limit) {
                vy = 0;
                ay = -0.1f;
                action = new Action(act03);
            }
        }

        void act03() {
            y += vy;
            vy += ay;

            update();

            // Acceleration stops once the speed reaches 3, the entry speed, after about 30 frames.
            if (ay != 0 && vy <= -3) {
                ay = 0;
            }

            if (isFrameOut()) {
                Die();
            }
        }

        void destruct() {
            // counter was reset by onDestroyed; frames 0, 8, 16, 24, 32 and 40 each add a small
            // explosion, debris and a sound.
            if (counter < 45 && counter % 8 == 0) {
                new BombEffect2(0, x, y, Functions.rand(0, 360), 2 + Functions.rand(0, 30) / 10f, 1.8f + Functions.rand(0, 5) / 10f);
                throwSplinters(x, y, 25, spType, 128, 128, defaultSplinterScaleMin, defaultSplinterScaleMax, 8, 13);
                SoundManager.PlaySE(SoundManager.SEType.Small01);
            }

            // At frame 45 two large blasts near the centre and eight blasts around the sides go
            // off together, then Die ends the sequence.
            if (counter == 45) {
                new BombEffect2(0, x + Functions.rand(0, 80) - 40, y + 32, 0, 0, 4.8f);
                new BombEffect2(0, x + Functions.rand(0, 80) - 40, y - 48, 0, 0, 3.5f);

                new BombEffect2(0, x + 50, y + 50, 45 + Functions.rand(20) - 10, 1.5f + Functions.rand(0, 20) / 10f, 2f + Functions.rand(5) / 10f);
                new BombEffect2(0, x + 57, y + 25, 23 + Functions.rand(20) - 10, 1.5f + Functions.rand(0, 20) / 10f, 2f + Functions.rand(5) / 10f);
                new BombEffect2(0, x + 64, y - 10, 350 + Functions.rand(20) - 10, 1.5f + Functions.rand(0, 20) / 10f, 2f + Functions.rand(5) / 10f);
                new BombEffect2(0, x + 56, y - 30, 330 + Functions.rand(20) - 10, 1.5f + Functions.rand(0, 20) / 10f, 2f + Functions.rand(5) / 10f);

                new BombEffect2(0, x - 50, y + 50, 135 + Functions.rand(20) - 10, 1.5f + Functions.rand(0, 20) / 10f, 2f + Functions.rand(5) / 10f);
                new BombEffect2(0, x - 57, y + 25, 167 + Functions.rand(20) - 10, 1.5f + Functions.rand(0, 20) / 10f, 2f + Functions.rand(5) / 10f);
                new BombEffect2(0, x - 64, y - 10, 190 + Functions.rand(20) - 10, 1.5f + Functions.rand(0, 20) / 10f, 2f + Functions.rand(5) / 10f);
                new BombEffect2(0, x - 56, y - 30, 210 + Functions.rand(20) - 10, 1.5f + Functions.rand(0, 20) / 10f, 2f + Functions.rand(5) / 10f);

                SoundManager.PlaySE(SoundManager.SEType.Middle01);

                throwSplinters(x, y, 15, spType, 128, 128, defaultSplinterScaleMin, defaultSplinterScaleMax, 25, 32);

                Die();
            }

            counter++;
        }


        /*** Attacks ***/
        
        void cAttack1() {
            if (cannonCounter >= cannonInterval) {
                fireCannon();
                cannonCounter = 0;
            } else {
                cannonCounter++;
            }
        }

        void gAttack1() {
            // Phase one counts gunRapidInterval frames; phase two fires every gunInterval + 1
            // frames, with gunCounter2 counting shots until gunRapidNum resets it and the wait
            // counter.
            if (gunRapidCounter >= gunRapidInterval) {
                if (gunCounter1 >= gunInterval) {
                    fireGuns();
                    gunCounter1 = 0;
                    gunCounter2++;

                    if (gunCounter2 >= gunRapidNum) {
                        gunCounter2 = 0;
                        gunRapidCounter = 0;
                    }
                } else {
                    gunCounter1++;
                }
            } else {
                gunRapidCounter++;
            }
        }

        void fireCannon() {
            // The fan starts half its width below 270: with 9 ways and a spacing of 20, 270 - 4 *
            // 20 = 190, so shots go at 190, 210 and so on up to 350, symmetric about 270.
            float angle = 270 + (nWay - 1) / 2f * -waySpace;
            for (int i = 0; i < nWay; i++) {
                // All cannon shots leave from one point, 46 units off the centre on y.
                Fire(angle, cannonBulletVel, cannonBulletType, new PointF(x, y - 46));
                angle += waySpace;
            }
        }

        void fireGuns() {
            for (int i = 0; i < N_GUNS; i++) {
                // Each gun fires from its own offset from the body's centre, at its fixed angle.
                Fire(gunAngles[i], gunBulletVel, gunBulletType, new PointF(x + gunOffsets[i].X, y + gunOffsets[i].Y));
            }
        }
        /*** End ***/


        /* Update image and collision positions */
        void update() {
            updateCollisionPosition(0);
        }

        void updateGraphics() {
            graphic.X = x;
            graphic.Y = y;
            for (int i = 0; i < N_ARMS; i++) {
                arms[i].X = x + armOffsets[i].X;
                arms[i].Y = y + armOffsets[i].Y;
            }

            // flashFlag selects the hit-flash frames 3, 4 and 5 of the same sprite sheet in place
            // of the normal frames 0, 1 and 2 for the body, left arm and right arm.
            if (flashFlag) {
                graphic.pattern = 3;
                arms[0].pattern = 4;
                arms[1].pattern = 5;
            } else {
                graphic.pattern = 0;
                arms[0].pattern = 1;
                arms[1].pattern = 2;
            }
        }

        public override void onDestroyed() {
            // Swapping to destruct ends movement and attacks. counter must be reset below because
            // act02 may have left it anywhere up to limit, and destruct only acts while it is at
            // most 45.
            action = new Action(destruct);
            // All three sprites are tinted red for the wreck.
            graphic.Red = 0.75f;
            graphic.Green = graphic.Blue = 0.2f;
            arms[0].Red = 0.75f;
            arms[0].Green = arms[0].Blue = 0.2f;
            arms[1].Red = 0.75f;
            arms[1].Green = arms[1].Blue = 0.2f;

            counter = 0;
            GameVariables.addScore(ef);
            Medal.countUp(x, y);
        }

        public override ColType isCollisioned(Collision c) {
            // The armor check gates everything, so once onDestroyed has run, later hits report
            // NotCollisioned and onDestroyed cannot run a second time.
            if (armor > 0 && !deadFlag) {
                // The first overlapping rectangle decides the result, so a shot touching both
                // rectangles counts only once.
                foreach (colRectangle i in collisions) {
                    if (i.isCollisioned(c)) {
                        // Hits while outside the frame change nothing and report NotDamaged.
                        if (isFrameIn()) {
                            if (!previousFlash) {
                                flashFlag = true;
                            }
                            armor -= c.power;

                            if (armor <= 0) {
                                onDestroyed();
                                return ColType.Collisioned;
                            } else {
                                return ColType.Damaged;
                            }
                        } else {
                            return ColType.NotDamaged;
                        }
                    }
                }
            }

            return ColType.NotCollisioned;
        }

        protected override void Die() {
            // Releases the three sprites and marks the object dead; from then on isCollisioned
            // returns NotCollisioned for it.
            graphic.Dispose();
            arms[0].Dispose();
            arms[1].Dispose();

            
            deadFlag = true;
        }
    }
}
