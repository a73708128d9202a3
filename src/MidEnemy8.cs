/*
 * A mid-size enemy that moves one unit per frame by default, spins its cannon up once it crosses y
 * = 480, then fires rings of eight bullets in bursts. The constructor wires frameAct as the
 * per-frame action and updateSprite as the draw hook. frameAct runs move, then attack, then the
 * collision update, and removes the enemy once y drops below -100. Body, cannon and shadow sprites
 * stay hidden until initialAction runs, and Die disposes all three together.
 */
using System;
using System.Drawing;

namespace sample {
    /// <summary>
    /// Descends the screen, spins its cannon up once on entry, then fires 8-way volleys in bursts.
    /// </summary>
    class MidEnemy8 : MidEnemyA {
        /// <summary>
        /// Shadow offset applied on each draw in updateSprite; the constructor places the shadow
        /// with the same literal 5 and -5, so both must change together.
        /// </summary>
        private float cannonShadowOffsetX = 5;
        private float cannonShadowOffsetY = -5;
        /// <summary>
        /// Spin-up ends once the absolute value of omega reaches this; with accRot 0.2 that takes
        /// about 20 attack calls.
        /// </summary>
        private float omegaLimit = 4f;
        private float accRot = 0.2f;
        private Sprite body;
        private Sprite cannon;
        private Sprite cannonShadow;
        /// <summary>
        /// Splinter kinds passed to throwSplinters when destroyed.
        /// </summary>
        protected Splinter.Type[] sptype;

        /// <summary>
        /// Degrees added to cannon and shadow every frame; it stays 0 until spin-up starts, so the
        /// cannon does not turn before entry.
        /// </summary>
        private float omega;//spin angular velocity
        private bool spinUped = false;

        //attack
        private int attackCounter;
        private int attackInterval;
        /// <summary>
        /// Extra frames added after each volley within a burst, so volleys in one burst are spaced
        /// 10 to 20 frames apart; it is reset to 0 when the burst ends.
        /// </summary>
        private int next;
        private int nFire;//how many times to fire?
        /// <summary>
        /// Volleys per burst, set per level in setParams.
        /// </summary>
        private int nFireLimit;

        public MidEnemy8( int delay , float x , float y , bool rightRot )
            : base( 3 , 300 , delay ) {
            this.x = x;
            this.y = y;

            if( rightRot ) {
                // Negating the acceleration makes omega grow negative, so the cannon turns the
                // other way; the spin-up test uses Math.Abs so the same limit still applies.
                accRot = -accRot;
            }

            this.body = new Sprite( x , y , 25 , Sprite.MidEnemy8 , 0 ) {
                Degree = -90,
            };

            this.cannon = new Sprite( x , y , 27 , Sprite.MidEnemy8 , 2 );
            this.cannonShadow = new Sprite( x + 5 , y - 5 , 26 , Sprite.MidEnemy8 , 4 ) {
                magniX = 1.2f ,
                magniY = 1.2f ,
                Alpha = 0.5f
            };

            // Three collision boxes, paired with their sizes by index 0 to 2, must be filled
            // before setCollision.
            collisionOffsets[0] = new PointF(0 , -9.5f);
            collisionOffsets[1] = new PointF(0 , -16);
            collisionOffsets[2] = new PointF(0 , -8);
            collisionSize[0] = new SizeF(8 , 127);
            collisionSize[1] = new SizeF(126 , 12);
            collisionSize[2] = new SizeF(72 , 48);
            setCollision();
            sptype = new Splinter.Type[]{
                    Splinter.Type.LargeBlue,
                    Splinter.Type.MiddleBlue,
                    Splinter.Type.MiddleGray,
                    Splinter.Type.MiddleDarkGray,
                    Splinter.Type.Pipe
            };

            // Kept hidden until initialAction runs.
            body.Visible = false;
            cannon.Visible = false;
            cannonShadow.Visible = false;
            this.initialAction = () => {
                body.Visible = true;
                cannon.Visible = true;
                cannonShadow.Visible = true;
            };

            this.action = frameAct;
            this.onDraw = updateSprite;
            // Virtual call made from the constructor: an override in a subclass runs before that
            // subclass's own constructor body.
            setParams();
        }

        protected virtual void setParams() {
            this.armor = 40;
            this.ef = 6200;
            // Starting at 10 with an interval of 50 puts the first volley 40 frames after spin-up
            // ends.
            attackCounter = 10;
            attackInterval = 50;
            // Only levels 3 and 5 assign a burst size; other levels leave nFireLimit at its
            // default of 0.
            switch( Scenes.Scene.Level ) {
                case 3:
                    nFireLimit = 3;
                    break;

                case 4:
                    break;

                case 5:
                    nFireLimit = 5;
                    break;
                default:
                    break;
            }
        }

        protected void frameAct() {
            move();
            attack();
            updateCollisionPosition(0);
            // Moves downward, so it leaves off the bottom edge.
            if( y < -100 ) {
                Die();
            }
        }

        protected virtual void move() {
            y -= 1;
        }

        protected virtual void attack() {
            //first entered the screen, spin up
            if( y < 480 && !spinUped ) {
                // omega is increased inside the test, so each frame below y 480 adds accRot before
                // comparing; 0.2 per frame reaches 4 after about 20 frames, or one more if float
                // rounding leaves it just short.
                if( Math.Abs( omega += accRot ) >= omegaLimit )
                    spinUped = true;
            }

            cannon.Degree += omega;
            cannonShadow.Degree += omega;
            if( spinUped ) {
                //after spin up
                if( attackCounter >= attackInterval + next ) {
                    fireGuns();
                    if( ++nFire == nFireLimit ) {
                        nFire = 0;
                        attackCounter = 0;
                        next = 0;
                    }
                    else {
                        next += Functions.rand( 10 , 20 );
                    }
                }
                attackCounter++;
            }
        }

        protected virtual void fireGuns() {
            // Bullets are spaced i/8*360 = 45 degrees apart from the cannon's current angle, so
            // the ring turns with the spin; each spawns 11 units out along its own direction.
            for( int i = 0 ; i < 8 ; i++ ) {
                Fire( cannon.Degree + i / 8f * 360 , nBulletVel , EnBulletType.normal ,
                    new PointF( x + Functions.Cos( cannon.Degree + i / 8f * 360 ) * 11 , y + Functions.Sin( cannon.Degree + i / 8f * 360 ) * 11 ) );
            }
        }

        protected virtual void updateSprite() {
            body.X = x;
            body.Y = y;
            cannon.X = x;
            cannon.Y = y;
            cannonShadow.X = cannon.X + cannonShadowOffsetX;
            cannonShadow.Y = cannon.Y + cannonShadowOffsetY;
            // While flashFlag is set, patterns 1 and 3 replace 0 and 2 on body and cannon.
            if( flashFlag ) {
                body.pattern = 1;
                cannon.pattern = 3;
            }
            else {
                body.pattern = 0;
                cannon.pattern = 2;
            }
        }

        protected override bool outOfSafezone() {
            // True once y is at or below 480, the same line where spin-up begins.
            return y <= 480;
        }

        public override void onDestroyed() {
            middleExplosion( 1.2f , 16 );
            // Score comes from ef, 6200 as set in setParams.
            GameVariables.addScore( ef );
            Medal.countUp( x , y );
            throwSplinters( x , y , 25 , sptype , 50 , 70 , defaultSplinterScaleMin , defaultSplinterScaleMax , 17 , 24 );
            Die();
        }

        protected override void Die() {
            // Called both when the enemy leaves the screen and after destruction.
            deadFlag = true;
            body.Dispose();
            cannon.Dispose();
            cannonShadow.Dispose();
        }
    }
}
