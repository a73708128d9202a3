/*
 * A mid-size enemy that slides down from above the screen to stopY, then rises from altitude 50 to
 * 100 while brightening, and only then becomes lockable. After that, update moves it and runs a
 * cover state machine: Closed → Opening → Opened (fires 9-bullet volleys as the gun timer allows)
 * → Closing → Closed. It drifts downward only when the timer's sets are all over and the cover is
 * closed, and it is removed once y passes 736. setParams is virtual so subclasses can change
 * armor, score, splinters and timing.
 */
using System;
using System.Drawing;
using Tao.OpenGl;
using SdlDotNet;

// MidEnemy10

namespace sample
{
    class MidEnemy10 : MidEnemyA
    {
        const int ANIMATION_INTERVAL = 3;

        Sprite body;
        Sprite cover;
        CoverState coverState = CoverState.Closed;
        enum CoverState {
            Opened,
            Opening,
            Closed,
            Closing
        };

        Splinter.Type[] spTypes;
        float stopY;
        /// <summary>
        /// Descent speed during appear. It is zeroed on arrival and reused as the later drift
        /// speed.
        /// </summary>
        float vy = 3f;
        bool goUp;
        GunTimer gTimer;
        int attackWait;
        int attackCounter;
        int animationCounter;

        public MidEnemy10(int delay, float x, float stopY) : base(2, 300, delay) {
            this.x = x;
            this.stopY = stopY;
            // Starts above the screen.
            y = -192;
            body = new Sprite(x, y, 25, Sprite.MidEnemy10, 0);
            // Appearance
            body.Altitude = 50;
            // Starts lower and at half brightness; appear raises both as Altitude climbs.
            body.Z -= 30;
            body.Red = body.Green = body.Blue = 0.5f;
            cover = new Sprite(x, y - 19, 26, Sprite.MidEnemy10, 2);
            cover.Altitude = 50;
            cover.Z -= 30;
            cover.Red = cover.Green = cover.Blue = 0.5f;
            cover.HasShadow = false;
            // Two boxes: the 86×128 body at the centre and a wider 192×32 band offset by −48 in y.
            collisionOffsets[0] = new PointF(0, 0);
            collisionSize[0] = new SizeF(86, 128);
            collisionOffsets[1] = new PointF(0, -48);
            collisionSize[1] = new SizeF(192, 32);
            setCollision();
            // for alternate attacks of child class
            gTimer = new GunTimer();
            // Must follow the GunTimer's creation, because setParams configures it.
            setParams();

            lockable = false;

            action = appear;
            onDraw = updateSprites;
        }

        protected virtual void setParams()
        {
            armor = 60;
            ef = 7500;
            spTypes = new Splinter.Type[]{ Splinter.Type.LargeYellow,
                                             Splinter.Type.MiddleYellow,
                                             Splinter.Type.MiddleBlue,
                                             Splinter.Type.MiddleGray,
                                             Splinter.Type.MiddleDarkGray,
                                             Splinter.Type.Pipe };
            // Only levels 3 and 5 configure the timer; other levels leave it as constructed.
            switch (Scenes.Scene.Level) {
                case 3: gTimer.setParams(20, 100, 20, 80, 3, 3); break;
                case 5: gTimer.setParams(15, 80, 15, 60, 4, 3); break;
            }
            attackWait = 30;
        }

        protected override bool outOfSafezone()
        {
            // The safe period ends only when the rise to altitude 100 is complete.
            return (body.Altitude == 100);
        }

        void appear()
        {
            // Steps by vy until within one step, then snaps. With stopY 100, y goes from −192 to
            // 99 after 97 steps, then snaps to 100 and starts the rise.
            if (Math.Abs(stopY - y) > Math.Abs(vy)) y += vy;
            else if (y != stopY) { y = stopY; goUp = true; }
            if (goUp) {
                // Appearance
                if (body.Altitude < 100) {
                    body.Altitude += 1;
                    cover.Altitude += 1;
                    // At altitude 75, for example, Z is 25 − 0.25·30 = 17.5 and colour is 1 −
                    // 0.25·0.5 = 0.875. Both reach 25 and full brightness at 100.
                    body.Z = 25 - (1 - body.Altitude/100f) * 30;
                    cover.Z = body.Z + 1;
                    body.Red = body.Green = body.Blue
                        = cover.Red = cover.Green = cover.Blue
                        = 1f - (1 - body.Altitude/100f) * 0.5f;
                } else {
                    // vy is zeroed so that move later accelerates from rest.
                    lockable = true;
                    body.Altitude = 100;
                    goUp = false;
                    vy = 0;
                    action = update;
                }
            }
        }

        protected virtual void update()
        {
            move();
            attack();
            if (y > 736) Die();
            updateCollisionPosition(0);
        }

        void move()
        {
            // Speeds up by 0.01 per frame to a cap of 3, which takes about 300 frames from rest.
            if (gTimer.isAllOver() && coverState == CoverState.Closed) {
                if (vy < 3) vy += 0.01f;
                y += vy;
            }
        }

        void attack()
        {
            // While the cover is closed and gTimer.SetCount is positive, only the timer is ticked.
            // The cover starts opening once SetCount is no longer positive.
            if (coverState == CoverState.Closed && gTimer.SetCount > 0) {
                gTimer.update();
                return;
            }
            if (coverState == CoverState.Closed) {
                coverState = CoverState.Opening;
                return;
            }
            if (coverState == CoverState.Opening) {
                animateCover();
                return;
            }
            if (coverState == CoverState.Opened) {
                // The post-increment makes the first 30 Opened frames wait. Firing checks begin on
                // the 31st frame and repeat every frame after.
                if (attackCounter++ >= attackWait) {
                    if (gTimer.update()) {
                        // Volley of three directions 30 apart, centred on the player.
                        fireNway(3, 30, Functions.Atan(MyShip.point.Y - y, MyShip.point.X - x));
                    }
                    // The counter is reset so Closing also waits attackWait frames before
                    // animating.
                    if (gTimer.State != GunTimer.GunState.Firing) {
                        coverState = CoverState.Closing;
                        attackCounter = 0;
                    }
                }
                return;
            }
            if (coverState == CoverState.Closing) {
                if (attackCounter++ >= attackWait) {
                    animateCover();
                }
                // Counter is cleared for the next opening.
                if (coverState == CoverState.Closed)
                    attackCounter = 0;
            }
        }

        protected void fireNway(int n, float space, float angle)
        {
            for (int i = 0; i < n; i++) {
                // For n = 3 and space 30, the offsets are −30, 0 and +30. Each direction fires
                // three bullets: one 16 ahead and one 9 to each side across the aim, so 9 in all.
                float a = angle + ((i - (n - 1) / 2f) * space);
                Fire(a, lBulletVel, EnBulletType.large,
                        new PointF(x + Functions.Cos(a) * 16, y + Functions.Sin(a) * 16));
                Fire(a, lBulletVel, EnBulletType.large,
                        new PointF(x + Functions.Cos(a + 90) * 9, y + Functions.Sin(a + 90) * 9));
                Fire(a, lBulletVel, EnBulletType.large,
                        new PointF(x + Functions.Cos(a - 90) * 9, y + Functions.Sin(a - 90) * 9));
            }
        }

        protected void animateCover()
        {
            // Ignores settled states, so calling it while Closed or Opened does nothing.
            if (coverState == CoverState.Closed || coverState == CoverState.Opened) return;
            // The post-increment means the pattern changes every 4th call. Opening steps the cover
            // from 2 to 6 in 4 changes, which is 16 calls, and Closing steps back to 2.
            if (animationCounter++ == ANIMATION_INTERVAL) {
                if (coverState == CoverState.Opening) {
                    if (++cover.pattern == 6) coverState = CoverState.Opened;
                } else if (coverState == CoverState.Closing) {
                    if (--cover.pattern == 2) coverState = CoverState.Closed;
                }
                animationCounter = 0;
            }
        }

        protected virtual void updateSprites()
        {
            body.X = x;
            body.Y = y;
            cover.X = x;
            // Keeps the cover 19 above the body in y, as in the constructor.
            cover.Y = body.Y - 19;
            if (flashFlag) {
                body.pattern = 1;
            } else {
                body.pattern = 0;
            }
        }

        public override void onDestroyed()
        {
            // Explosion, medal and score come before Die releases both sprites.
            throwSplinters(x, y, body.Z, spTypes, 90f, 120f, 
                    defaultSplinterScaleMin, defaultSplinterScaleMax, 15, 20);
            middleExplosion(1.3f, 14);
            Medal.countUp(x, y);
            GameVariables.addScore(ef);
            Die();
        }

        protected override void Die()
        {
            deadFlag = true;
            body.Dispose();
            cover.Dispose();
        }
    }
}
