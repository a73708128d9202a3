/*
 * Runs an enemy gun hidden behind an animated cover that opens before any shot and closes again
 * once its queue of shots is spent. Each Fire or FireNway call queues a closure and asks the cover
 * to open. A frame-driven state machine then swaps the action delegate between Action1 and
 * Action6. It steps the sprite pattern open, waits, fires the queued shots at fireInterval
 * spacing, waits again and steps the pattern closed. One counter is shared by all timed states and
 * reset at each transition, and the sprite follows the object's position on each draw.
 */
using System;
using System.Collections.Generic;

namespace sample
{
    /// <summary>
    /// ͘YĎӂ̑
    /// `=ϕ̃
    /// Lɂĉp̃[h3̉p̃[h1čUoI}[Fۂ
    /// </summary>
    class CoveredGun : GameObject, IDisposable
    {
        /// <summary>
        /// Opening and Closing are the animated phases. Because Open and Close can switch between
        /// them, a cover that is closing can reopen from its current frame.
        /// </summary>
        private enum State { Closed, Opened, Opening, Closing }
        private delegate void FireEvent();

        private Sprite graphic;     // p̃[h܂߂lς݃O
        private int firstPat;       // ͂Ȃ̃p_[YÖځ
        private int numPat;         // ͂Ȃ̗p_[YÖٍv
        private int interval;       // p̑JڂɎԊu
        private int wait;           // J̍̑Ńtreː~X
        public int fireInterval;    // C p̃ep̔ː
        /// <summary>
        /// Shots are stored as closures and run only once the cover is open, so position and aim
        /// are read when a shot fires, not when it is queued.
        /// </summary>
        private Queue<FireEvent> fireQueue;
        private int counter;                // 񐔂Ԃނɂg
        private EnBulletType bType;         // ˒e
        private State coverState;           // ͂̏
        public CoveredGun(Sprite graphic, int numPattern, int interval, EnBulletType bulletType, int fireWait, int fireInterval)
            : base(0, 0)
        {
            this.graphic = graphic;
            // The sprite's pattern at construction is taken as the closed frame, and the open
            // frame is firstPat + numPat − 1. For example, 10 and 4 give 13.
            this.firstPat = graphic.pattern;
            this.numPat = numPattern;
            this.interval = interval;
            this.bType = bulletType;
            this.wait = fireWait;
            this.fireInterval = fireInterval;
            this.coverState = State.Closed;
            this.fireQueue = new Queue<FireEvent>();

            // Starts idle in Action1, and onDraw keeps the sprite on the object.
            this.action = Action1;
            this.onDraw = Update;
        }



        #region `Q[@Iu W FNg

        /// <summary>
        /// Idle closed state; nothing happens until Open replaces the action.
        /// </summary>
        private void Action1()
        {

        }

        /// <summary>
        /// Steps the cover one pattern forward every interval + 1 frames, since counter first
        /// counts from 0 up to interval. For example, interval 2 and numPat 4 take 3 steps of 3
        /// frames, 9 frames in all. The first check catches a cover that was already at the open
        /// frame when it reopened from Closing.
        /// </summary>
        private void Action2()
        {
            if (graphic.pattern == firstPat + numPat - 1)
            {
                coverState = State.Opened;
                action = Action3;
            }
            else
            {
                // p̃[hi񂾂獑X㉺ɓJ
                if (counter != interval)
                {
                    // p̗p̃ep[Y
                    counter++;
                }
                else
                {
                    // The pre-increment advances the frame and tests it in one step. Reaching the
                    // open frame moves to the pre-fire wait, and counter is reset just below.
                    if (++graphic.pattern == firstPat + numPat - 1)
                    {
                        // p̗p̃ep[łJS
                        coverState = State.Opened;
                        action = Action3;
                    }
                    counter = 0;
                }
            }
        }

        // J͂̕𕜂ҋ@
        private void Action3()
        {
            // JđC܂łɗvԐؖ
            if (counter != wait)
            {
                // p̗p̃ep[Y
                counter++;
            }
            else
            {
                // The cover has now been fully open for wait + 1 frames before the first shot.
                counter = 0;
                // etˁI
                action = Action4;
            }
        }

        // ˂ꂽe܂˂p̍s
        private void Action4()
        {
            // tˑoɖ߂܂łɈԊu
            if (counter != fireInterval)
            {
                // pJE^[ɉZs
                counter++;
            }
            else
            {
                // When fireInterval is 0, the loop empties the whole queue in this frame.
                // Otherwise one shot fires, and the next follows after another fireInterval + 1
                // frames.
                do
                {
                    // Every path into Action4 comes after an enqueue or a Count check, so the
                    // queue holds a shot here.
                    fireQueue.Dequeue()();
                    counter = 0;

                    // SĂ̊tˑoς݂Ȃ
                    if (fireQueue.Count == 0)
                    {
                        // mɍsI
                        action = Action5;
                        break;
                    }
                } while (fireInterval == 0);
            }
        }

        // p̗]Ԃҋ@
        private void Action5()
        {
            // oꍇ̗]Ԑؖ
            if (counter != wait)
            {
                // p̗p̃ep[Y
                counter++;

            }
            else
            {
                counter = 0;
                // The cover waits wait + 1 frames after the last shot, then fires any shots queued
                // meanwhile or begins closing.
                if (fireQueue.Count > 0)
                {
                    action = Action4;
                }
                else
                {
                    // Begins the reverse animation from the open frame.
                    Close();
                }
            }
        }

        /// <summary>
        /// Steps the cover one pattern back every interval + 1 frames until it reaches firstPat.
        /// The clamp also handles a pattern already at or below firstPat.
        /// </summary>
        private void Action6()
        {
            if (counter != interval)
            {
                counter++;
            }
            else
            {
                counter = 0;
                // p̃[hi񂾂獑X㉺ɓ
                if (--graphic.pattern <= firstPat)
                {
                    graphic.pattern = firstPat;
                    coverState = State.Closed;
                    action = Action1;
                }
            }
        }


        #endregion



        #region \bh

        /// <summary>
        /// ͂J
        /// </summary>
        private void Open()
        {
            // Ignored while Opening or Opened (which includes firing), so repeated Fire calls only
            // add to the queue. From Closing, the animation turns around at its current frame.
            if (coverState == State.Closed || coverState == State.Closing)
            {
                counter = 0;
                coverState = State.Opening;
                action = Action2;
            }
        }

        public void Fire(float speed, float angle)
        {
            // The int cast rounds the angle toward zero to a multiple of 5. For example, 47.9
            // gives 45 and −7 gives −5.
            angle = (((int)(angle / 5f)) * 5);

            fireQueue.Enqueue(() =>
            {
                new EnemyBullet(0, EnemyBullet.bulletSpritePattern[bType], EnemyBullet.bulletInterval[bType], this.x, this.y, EnemyBullet.BASE_Z, speed * Functions.Cos(angle), speed * Functions.Sin(angle), EnemyBullet.bulletOmega[bType], EnemyBullet.bulletSize[bType]);
            });
            Open();
        }

        /// <summary>
        /// Aims at the player's position when the shot leaves, not when it was queued.
        /// </summary>
        public void Fire(float speed)
        {
            fireQueue.Enqueue(() =>
            {
                new EnemyBullet(0, EnemyBullet.bulletSpritePattern[bType], EnemyBullet.bulletInterval[bType], this.x, this.y, EnemyBullet.BASE_Z, speed * Functions.Cos(Functions.Atan(MyShip.point.Y - this.y, MyShip.point.X - this.x)), speed * Functions.Sin(Functions.Atan(MyShip.point.Y - this.y, MyShip.point.X - this.x)), EnemyBullet.bulletOmega[bType], EnemyBullet.bulletSize[bType]);
            });
            Open();
        }

        /// <summary>
        /// Fans n bullets theta apart, centred on the player. For example, n = 3 and theta 10 give
        /// aim − 10, aim and aim + 10, and n = 0 fires nothing.
        /// </summary>
        public void FireNway(float speed, int n, float theta)
        {
            fireQueue.Enqueue(() =>
            {
                float angle = Functions.Atan(MyShip.point.Y - this.y, MyShip.point.X - this.x) - (((float)(n - 1)) / 2) * theta;
                for (int i = 0; i < n; i++)
                {

                    new EnemyBullet(0, EnemyBullet.bulletSpritePattern[bType], EnemyBullet.bulletInterval[bType], this.x, this.y, EnemyBullet.BASE_Z, speed * Functions.Cos(angle), speed * Functions.Sin(angle), EnemyBullet.bulletOmega[bType], EnemyBullet.bulletSize[bType]);
                    angle += theta;
                }
            });
            Open();
        }

        /// <summary>
        /// Same fan, but centred on the given angle instead of on the player.
        /// </summary>
        public void FireNway(float angle, float speed, int n, float theta)
        {
            fireQueue.Enqueue(() =>
            {
                angle -= (((float)n - 1) / 2) * theta;

                for (int i = 0; i < n; i++)
                {
                    new EnemyBullet(0, EnemyBullet.bulletSpritePattern[bType], EnemyBullet.bulletInterval[bType], this.x, this.y, EnemyBullet.BASE_Z, speed * Functions.Cos(angle), speed * Functions.Sin(angle), EnemyBullet.bulletOmega[bType], EnemyBullet.bulletSize[bType]);
                    angle += theta;
                }
            });

            Open();
        }

        /// <summary>
        /// Drops all unfired shots and starts closing; from Closed only the queue is cleared.
        /// </summary>
        public void ForceClose()
        {
            fireQueue.Clear();
            Close();
        }


        #endregion





        #region Privateȃ\bh

        /// <summary>
        /// Closes from whatever frame the cover shows and is ignored while Closed. Calling it again
        /// while Closing restarts the frame counter.
        /// </summary>
        private void Close()
        {
            if (coverState != State.Closed)
            {
                counter = 0;
                coverState = State.Closing;
                action = Action6;
            }
        }

        // 񂾂ɉXV
        private void Update()
        {
            // Copies position only; the pattern is driven by the state actions.
            graphic.X = this.x;
            graphic.Y = this.y;
        }
        #endregion

        #region Implementation of abstract members

        /// <summary>
        /// Marks the object dead and frees the sprite; Dispose also ends up here.
        /// </summary>
        protected override void Die()
        {
            this.deadFlag = true;
            graphic.Dispose();
        }
        #endregion

        #region Implementation of IDisposable
        public void Dispose()
        {
            Die();
        }
        #endregion

    }
}
