/*
 * An enemy that rises from y 560 with four hatches along its length and eight guns in two columns.
 * Once y is at most 500, it eases to about −1.5 speed and runs maxNumAttack attack cycles of
 * attackInterval frames each: hatches open at interval − 60, eight parallel shots fire at interval
 * − 30, and hatches close at interval. It then accelerates back to −2 and is removed above y −80.
 * Hatch animation runs every frame apart from the cycle, stepping one pattern shared by all
 * hatches, and the damage flash shifts it by N_HATCH_ANIM_PAT.
 */
using System;
using System.Drawing;
using Tao.OpenGl;
using SdlDotNet;

// MidEnemy9

namespace sample
{
    class MidEnemy9 : MidEnemyA
    {
        const int HATCH_ANIM_INTERVAL = 7;
        const int N_HATCH_ANIM_PAT = 4;
        const int BASE_HATCH_ANIM_PAT = 2;
        /// <summary>
        /// One y offset per hatch sprite; the gun rows use the same four heights.
        /// </summary>
        int[] hatchOffset = {  8,
                              -8,
                             -24,
                             -40 };
        /// <summary>
        /// Two columns at x ±6, one gun beside each hatch.
        /// </summary>
        PointF[] gunOffset = {  new PointF( -6f,   8f),
                                 new PointF( -6f,  -8f),
                                 new PointF( -6f, -24f),
                                 new PointF( -6f, -40f),
                                 new PointF(  6f,   8f),
                                 new PointF(  6f,  -8f),
                                 new PointF(  6f, -24f),
                                 new PointF(  6f, -40f) };

        Sprite body;
        Sprite[] hatch;
        /// <summary>
        /// Ranges from BASE_HATCH_ANIM_PAT (2) to 2 + 4 − 1 = 5.
        /// </summary>
        int hatchPattern;
        HatchState hatchState = HatchState.Stop;
        enum HatchState
        {
            Opening,
            Stop,
            Closing
        };

        Splinter.Type[] spType;
        float vy;
        int hatchCounter;
        int attackCounter;
        int attackInterval;
        int nAttack;
        int maxNumAttack;

        public MidEnemy9(int delay, float x) : base(2, 300, delay) {
            this.x = x;
            // Starts below the visible area and moves upward with negative vy.
            y = 560;
            body = new Sprite(x, y, 25, Sprite.MidEnemy9, 0, false);
            hatch = new Sprite[4];
            for (int i = 0; i < hatch.Length; i++) {
                hatch[i] = new Sprite(x, y + hatchOffset[i], 26, Sprite.MidEnemy9, 2, false);
            }
            hatchPattern = BASE_HATCH_ANIM_PAT;
            // offset of collision
            collisionOffsets[0] = new PointF(0, 8);
            collisionOffsets[1] = new PointF(0, 16);
            // size of collision
            collisionSize[0] = new SizeF(22, 128);
            collisionSize[1] = new SizeF(94, 38);
            setCollision();
            // for alternate attacks of child class
            setParams();

            initialAction = Init;
            action = update;
            onDraw = updateSprites;
        }

        void Init()
        {
            body.HasShadow = true;
            foreach (var sp in hatch)
                sp.HasShadow = true;
        }

        protected virtual void setParams()
        {
            armor = 27;
            ef = 5000;
            spType = new Splinter.Type[]{ Splinter.Type.LargeBrown,
                                            Splinter.Type.MiddleBrown,
                                            Splinter.Type.MiddleGray,
                                            Splinter.Type.MiddleDarkGray,
                                            Splinter.Type.Pipe };
            vy = -2;
            // With 90, hatches open at 30, fire at 60 and close at 90 of each cycle.
            attackInterval = 90;

            maxNumAttack = 3;
        }

        protected virtual void update()
        {
            move();
            attack();
            updateCollisionPosition(0);
            if (y < -80) Die();
        }

        protected virtual void move()
        {
            if (y <= 500) {
                    // Speeds change by 0.02 per frame, so going from −2 to −1.5 or back takes
                    // about 25 frames.
                    if (nAttack < maxNumAttack && vy < -1.5) vy += 0.02f;
                    else if (nAttack >= maxNumAttack && vy > -2) vy -= 0.02f;
            }
            y += vy;
        }

        protected virtual void attack()
        {
            hatchAnimation();
            // hatchAnimation runs before this check, so a Closing started by the last cycle still
            // finishes.
            if (y <= 500 && nAttack < maxNumAttack) {
                attackCounter++;
                if (attackCounter == attackInterval - 60) {
                    hatchState = HatchState.Opening;
                } else if (attackCounter == attackInterval - 30) {
                    fireGuns();
                } else if (attackCounter == attackInterval) {
                    hatchState = HatchState.Closing;
                    attackCounter = 0;
                    // Counting attacks here ends the cycles and lets move speed back up.
                    nAttack++;
                }
            }
        }

        protected void hatchAnimation()
        {
            if (hatchState != HatchState.Stop) {
                // Steps every 7 frames. Opening from 2 to 5 takes three steps plus one tick to
                // stop, 28 frames, so the hatches are fully open before the shot 30 frames after
                // opening starts.
                if (++hatchCounter == HATCH_ANIM_INTERVAL) {
                    hatchCounter = 0;
                    switch (hatchState) {
                        case HatchState.Opening:
                            if (hatchPattern < BASE_HATCH_ANIM_PAT + N_HATCH_ANIM_PAT - 1) hatchPattern++;
                            else hatchState = HatchState.Stop;
                            break;
                        case HatchState.Closing:
                            if (hatchPattern > BASE_HATCH_ANIM_PAT) hatchPattern--;
                            else hatchState = HatchState.Stop;
                            break;
                    }
                }
            }
        }

        protected void fireGuns()
        {
            // Aims from a point 32 above the body centre in y. All eight guns share this one
            // angle, so the shots fly in parallel.
            float angle = Functions.Atan(MyShip.point.Y - (y - 32), MyShip.point.X - x);
            for (int i = 0; i < 8; i++) 
                Fire(angle, nBulletVel, EnBulletType.normal, new PointF(gunOffset[i].X + x, gunOffset[i].Y + y));
        }

        protected void updateSprites()
        {
            int fp = 0;
            // Flash moves the body to pattern 1 and every hatch up by 4 patterns, for example 2–5
            // becomes 6–9.
            if (flashFlag) { body.pattern = 1; fp = N_HATCH_ANIM_PAT; }
            else body.pattern = 0;
            body.X = x;
            body.Y = y;
            
            for (int i = 0; i < hatch.Length; i++) {
                hatch[i].X = x;
                hatch[i].Y = y + hatchOffset[i];
                hatch[i].pattern = hatchPattern + fp;
            }
        }

        protected override bool outOfSafezone()
        {
            // The safe period ends at y 480, below the y 500 where attacks begin.
            return (y <= 480);
        }

        public override void onDestroyed()
        {
            throwSplinters(x, y, body.Z, spType, 60f, 90f, 
                    defaultSplinterScaleMin, defaultSplinterScaleMax, 15, 20);
            middleExplosion();
            Medal.countUp(x, y);
            GameVariables.addScore(ef);
            Die();
        }

        protected override void Die()
        {
            deadFlag = true;
            body.Dispose();
            for (int i = 0; i < hatch.Length; i++) hatch[i].Dispose();
        }
    }
}
