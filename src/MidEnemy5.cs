/*
 * Mid-size enemy that swoops in from the side it spawns on, opens a sliding cover, fires bursts,
 * drifts, fires again, closes the cover and flies off. The action delegate steps through Action1
 * to Action7 as a chain of phases, and each phase calls Update so the collision boxes follow the
 * current position. Attack1 serves both firing phases and counts finished bursts in counter, which
 * the phases reset before handing over. Draw places the cover relative to the body by
 * coverPosition and switches the body pattern while flashFlag is set.
 */
using System;
using System.Drawing;

namespace sample{
    class MidEnemy5 : MidEnemyA{
        const int OUT_WIDTH = 128, OUT_HEIGHT = 128;
        float vx, vy, ax, ay;
        int rapidCounter1, rapidCounter2, attackCounter1, rapidInterval1, attackInterval1, rapidNum, rapidRepeatNum;
        int counter, limit;
        float bulletVel = Enemy.lBulletVel;
        float coverOffsetClosed = 4, coverOffsetOpened = -14;
        
        float coverMoveSpeed = 1f;

        Sprite body, cover;
        float coverPosition;
        bool fromLeft;

        Splinter.Type[] spType = new Splinter.Type[]{
            Splinter.Type.LargeBlue, Splinter.Type.LargeGray,
            Splinter.Type.MiddleBlue, Splinter.Type.MiddleDarkGray,
            Splinter.Type.MiddleBrown, Splinter.Type.MiddleGray, Splinter.Type.Pipe };
        public MidEnemy5(int delay, float x, float y)
            : base(2, 300, delay, new SizeF(OUT_WIDTH, OUT_HEIGHT)) {
            this.x = x;
            this.y = y;

            // A spawn x left of 240 counts as the left side, and the horizontal speeds and
            // accelerations below are mirrored for the right side.
            fromLeft = x < 240;
            body = new Sprite(this.x, this.y, 25, Sprite.MidEnemy5, 0);
            cover = new Sprite(this.x, this.y, 30, Sprite.MidEnemy5Cover, 0);
            coverPosition = coverOffsetClosed;
            body.Visible = cover.Visible = false;
            initialAction = () => {
                body.Visible = cover.Visible = true;
            };
            {/* set collision*/
                collisionOffsets[0] = new Point(0,-16);
                collisionOffsets[1] = new Point(0,8);
                collisionSize[0] = new SizeF(110,30);
                collisionSize[1] = new SizeF(32, 80);
                setCollision();
                updateCollisionPosition(0);
            }
            armor = 38;
            ef = 5000;

            action = Action1;
            onDraw = Draw;

            if (Scenes.Scene.Level <= 2) {
                rapidInterval1 = 5;
                attackInterval1 = 150;
                rapidNum = 5;
                rapidRepeatNum = 2;
            }
            if (Scenes.Scene.Level == 5) {
                rapidInterval1 = 3;
                attackInterval1 = 75;
                rapidNum = 10;
                rapidRepeatNum = 2;
            }
            vx = 11;
            if (!fromLeft) vx = -vx;
            vy = 4;
            ay = -0.1f;
            // ax is chosen so vx reaches zero on the same frame as vy: vy/ay is 4 / -0.1 = -40, so
            // ax = 11 / -40 = -0.275, and 40 frames bring vx from 11 to about 0.
            ax = vx / (vy / ay);
        }

        void Action1() {
            x += vx;
            y += vy;
            vx += ax;
            vy += ay;
            if (vy <= 0) {
                // counter holds the frames spent in the entry arc, about 39 with the starting
                // values, so limit comes to about (39 + 5) × 2 = 88 frames of drift in Action4.
                limit = counter + 5;
                counter = 0;
                ax = 0.3f;
                vx = 0f;
                if (!fromLeft) ax = -ax;
                limit *= 2;
                ax /= 2;
                ay /= 3;
                action = Action2;
            } else counter++;
            Update();
        }
        void Action2() {
            coverPosition -= coverMoveSpeed;
            if (coverPosition <= coverOffsetOpened) {
                coverPosition = coverOffsetOpened;
                // rapidCounter1 at -30 holds back the first shot until it climbs to
                // rapidInterval1, and attackCounter1 set 15 short of attackInterval1 opens the
                // burst window after 15 frames.
                rapidCounter1 = -30;
                rapidCounter2 = 0;
                attackCounter1 = attackInterval1 - 15;
                counter = 0;
                action = Action3;
            }
            Update();
        }
        void Action3() {
            Attack1();
            if (counter >= rapidRepeatNum) {
                counter = 0;
                action = Action4;
            }
            Update();
        }
        void Action4() {
            x += vx;
            y += vy;
            vy += ay;
            // vx gains ax for the first 20 frames and loses it from limit - 20 on, so the sideways
            // drift speeds up and then slows.
            if (counter < 20) vx += ax;
            if (counter >= limit - 20) vx -= ax;
            if (counter == limit - 20) {
                // ay is set so that the 20 remaining frames of vy += ay cancel vy, leaving the
                // vertical speed near 0 when counter reaches limit.
                ay = -vy / 20;
            }
            if (counter >= limit) {
                rapidCounter1 = 0;
                rapidCounter2 = 0;
                // Starting attackCounter1 at attackInterval1 skips the pause before the first
                // burst of this phase.
                attackCounter1 = attackInterval1;
                counter = 0;
                action = Action5;
            } else counter++;
            Update();
        }
        void Action5() {
            Attack1();
            if (counter >= rapidRepeatNum) {
                counter = 0;
                action = Action6;
            }
            Update();
        }
        void Action6() {
            coverPosition += coverMoveSpeed;
            if (coverPosition >= coverOffsetClosed) {
                // The exit moves slowly back toward the entry side, and ay 0.08 turns the starting
                // vy of -3 around until the enemy leaves the frame.
                vx = -1.5f;
                if (!fromLeft) vx = -vx;
                vy = -3;
                ax = 0;
                ay = 8 / 100f;
                coverPosition = coverOffsetClosed;
                action = Action7;
            }
            Update();
        }
        void Action7() {
            x += vx;
            y += vy;
            vx += ax;
            vy += ay;
            if (isFrameOut()) Die();
            Update();
        }

        void Move() {
            x += vx;
            y += vy;
        }

        void Attack1() {
            // Shots fire only once attackCounter1 reaches attackInterval1, then one each time
            // rapidCounter1 reaches rapidInterval1. After rapidNum shots attackCounter1 resets,
            // giving a pause of attackInterval1 frames, and counter counts the finished burst. On
            // level 5 a burst is 10 shots 3 frames apart.
            if (attackCounter1 >= attackInterval1) {
                if (rapidCounter1 >= rapidInterval1) {
                    FireAct1();
                    rapidCounter1 = 0;
                    rapidCounter2++;
                }
                if (rapidCounter2 >= rapidNum) {
                    rapidCounter2 = 0;
                    attackCounter1 = 0;
                    counter++;
                }
            }
            attackCounter1++;
            rapidCounter1++;
        }

        void FireAct1() {
            Fire(bulletVel, EnBulletType.normal);
        }

        void Update() {
            updateCollisionPosition(0);
        }

        void Draw() {
            body.X = x;
            body.Y = y;
            cover.X = x;
            // The cover is offset in y by coverPosition: 4 when closed, -14 when open.
            cover.Y = y + coverPosition;
            body.pattern = flashFlag ? 1 : 0;
        }

        public override void onDestroyed() {
            middleExplosion();
            GameVariables.addScore(ef);
            Medal.countUp(x, y);
            throwSplinters(x, y, 25, spType,
                70f, 70f, defaultSplinterScaleMin, defaultSplinterScaleMax, 15, 21);
            Die();
        }
        /// <summary>
        /// Treated as outside the safe zone whenever it is in frame.
        /// </summary>
        protected override bool outOfSafezone() {
            return !isFrameOut();
        }
        protected override void Die()
        {
            deadFlag = true;
            body.Dispose();
            cover.Dispose();
        }
    }
}
