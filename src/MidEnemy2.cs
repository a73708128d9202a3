/*
 * Mid-size enemy that moves in a straight line at a fixed speed while its body and cannon rotate
 * by omega each frame. Whenever the accumulated angle lands on a multiple of angleInterval, it
 * fires four large bullets at right angles to each other and starts a cannon recoil animation. It
 * dies silently once it has appeared on screen and then left it. When destroyed, it explodes, adds
 * ef to the score, counts a medal and throws splinters. Its sprites stay hidden until the delay
 * ends and initialAction shows them.
 */
using System;
using System.Drawing;

namespace sample {
    class MidEnemy2 : MidEnemyA {
        const float VELOCITY = 2;
        const int ANIMATION_INTERVAL = 4;
        const int OUT_WIDTH = 50, OUT_HEIGHT = 50;

        float bulletVel = Enemy.lBulletVel;
        float vx, vy;
        float angle, omega;
        int attackCounter;
        Sprite main, cannon;
        int animationCounter;
        bool appearFlag;
        int angleInterval;
        /// <summary>
        /// These are the splinter types thrown by onDestroyed.
        /// </summary>
        Splinter.Type[] spType = new Splinter.Type[] { Splinter.Type.LargeGray, 
                                                       Splinter.Type.MiddleYellow, Splinter.Type.MiddleBlue, Splinter.Type.MiddleGray,
                                                       Splinter.Type.Pipe};

        public MidEnemy2(int priority, int delay, float x, float y, int direction)
            : base(1, priority, delay, new SizeF(OUT_WIDTH, OUT_HEIGHT)) {
            this.x = x;
            this.y = y;
            this.omega = x > 240 ? omega : -omega;

            // The speed is always VELOCITY, pointed along direction.
            vx = VELOCITY * Functions.Cos(direction);
            vy = VELOCITY * Functions.Sin(direction);

            main = new Sprite(this.x, this.y, 25, Sprite.MidEnemy2, 0);
            cannon = new Sprite(this.x, this.y, 25, Sprite.MidEnemy2, 2);
            main.Degree = angle;
            cannon.Degree = angle;
            main.Visible = cannon.Visible = false;

            this.initialAction = () => {
                main.Visible = cannon.Visible = true;
            };

            // A single 52x52 collision box centred on the enemy. Move updates its position every
            // frame.
            this.collisionOffsets = new PointF[] { new PointF(0, 0) };
            this.collisionSize = new SizeF[] { new SizeF(52, 52) };
            this.setCollision();
            this.armor = 23;
            // ef is the score value added in onDestroyed.
            this.ef = 5000;

            SetParams();
            this.action = Action1;
            this.onDraw = this.Draw;
        }


        public MidEnemy2(int delay, float x, float y, int direction)
            : this(300, delay, x, y, direction) {
        }


        /// <summary>
        /// Levels 1 to 3 fire whenever the angle crosses a multiple of 45, and level 5 whenever it
        /// crosses a multiple of 21. Level 4, and any level not listed, leaves omega and
        /// angleInterval at their zero defaults.
        /// </summary>
        private void SetParams() {
            switch (Scenes.Scene.Level) {
            case 1:
            case 2:
            case 3:
                this.omega = 0.75f;
                this.angleInterval = 45;
                break;
            case 4:
                break;
            case 5:
                this.omega = 0.75f;
                this.angleInterval = 21;
                break;
            }
        }


        /// <summary>
        /// The enemy may be created outside the frame. appearFlag makes sure it only dies on
        /// leaving the frame after it has been inside it at least once.
        /// </summary>
        private void Action1() {
            Move();
            Attack();
            if (isFrameOut()) {
                if (appearFlag) {
                    this.Die();
                }
            } else {
                if (!appearFlag) appearFlag = true;
            }
        }


        private void Move() {
            x += vx;
            y += vy;
            this.updateCollisionPosition(0);
        }


        /// <summary>
        /// The angle is advanced before the test, so the starting angle of 0 never fires. With
        /// omega 0.75 and an interval of 45, the angle reaches 45 after 60 frames, so the enemy
        /// fires every 60 frames. With an interval of 21, it fires every 28 frames.
        /// </summary>
        private void Attack() {
            angle += omega;

            if (angle % angleInterval == 0) {
                CrossFire();
                attackCounter = 0;
            } else {
                attackCounter++;
            }

            CannonAnimation();
        }


        /// <summary>
        /// Bullets leave at angle, +90, +180 and +270. Each starts 32 units out from the centre
        /// along its own direction. Setting animationCounter to 23 starts the recoil frames in
        /// CannonAnimation.
        /// </summary>
        private void CrossFire() {
            for (int i = 0; i < 360; i += 90) {
                Fire(angle + i, bulletVel, EnBulletType.large, new PointF(x + 32 * Functions.Cos(angle + i), y + 32 * Functions.Sin(angle + i)));
            }
            animationCounter = 23;
        }


        private void Draw() {
            main.X = cannon.X = x;
            main.Y = cannon.Y = y;
            main.Degree = cannon.Degree = angle;
            // While flashFlag is set, the body shows pattern 1.
            main.pattern = (flashFlag) ? 1 : 0;
        }


        /// <summary>
        /// The counter divided by 4 picks the frame. Counting down from 23, the groups are 5, 4, 3,
        /// 2, 1 and 0, so the cannon shows patterns 3, 4, 5, 4, 3 and then rests on 2, over 24
        /// frames. Any counter above 27 lands in default and throws.
        /// </summary>
        private void CannonAnimation() {
            switch (animationCounter / ANIMATION_INTERVAL) {
            case 0:
            case 6:
                cannon.pattern = 2;
                break;
            case 1:
            case 5:
                cannon.pattern = 3;
                break;
            case 2:
            case 4:
                cannon.pattern = 4;
                break;
            case 3:
                cannon.pattern = 5;
                break;
            default:
                throw new Exception();
            }

            if (animationCounter > 0) animationCounter--;
        }


        public override void onDestroyed() {
            middleExplosion();
            GameVariables.addScore(ef);
            Medal.countUp(x, y);
            throwSplinters(x, y, 25, spType, 40, 40, defaultSplinterScaleMin, defaultSplinterScaleMax, 12, 15);
            this.Die();
        }


        /// <summary>
        /// This returns true while the collision box lies inside the frame.
        /// </summary>
        protected override bool outOfSafezone() {
            return !this.isFrameOut(this.x, this.y, this.collisions[0].Rect.Size);
        }


        /// <summary>
        /// This does not call base.Die. It only marks the enemy dead and releases both sprites.
        /// </summary>
        protected override void Die() {
            deadFlag = true;
            main.Dispose();
            cannon.Dispose();
        }
    }
}
