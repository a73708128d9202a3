/*
 * Power-up item that bounces inside the clipped play area and switches between Gun and Laser every
 * 181 frames. A glow overlay pulses while the main sprite steps through five frames. After
 * MAXFRAME frames it stops bouncing and switching, so it drifts off and dies once it leaves the
 * frame. If the player ship touches it, the ship's gun or laser level goes up by one and the item
 * dies.
 */
using System;
using System.Drawing;

namespace sample {
    class PowerUpItem : GameObject {
        const float SPEED = 2;
        const float Z = 60;
        const int GLOW_INTERVAL = 3;
        const int N_GLOW_PAT = 5;
        const int CHANGE_INTERVAL = 180;
        const int MAXFRAME = 1600;

        private Sprite mainGraphic;
        private Sprite lightGraphic;
        /// <summary>
        /// This holds +1 or -1, the direction the glow frame is moving.
        /// </summary>
        private int patternDiff = 1;
        private float vx, vy;
        private readonly float BaseVX, BaseVY;
        private ItemType itemType;
        private int changeCounter;
        private int glowCounter, pattern;
        /// <summary>
        /// The 40x40 size serves as the collision box and as the margin for bouncing off the edges.
        /// </summary>
        private Size SIZE = new Size(40, 40);
        private int frame;
        private colRectangle colRect;

        /// <summary>
        /// changeCounter runs from 0 to 180, which gives overlay patterns 10 to 16, one step every
        /// 30 frames.
        /// </summary>
        private int lightPattern {
            get {
                return 10 + changeCounter / 30;
            }
        }

        /// <summary>
        /// Triangle wave with a period of 30 frames. A phase of 15 gives full alpha and 0 gives
        /// zero; for example, phase 7 gives 1 - 8/15 ≈ 0.47.
        /// </summary>
        private float lightAlpha {
            get {
                return 1 - Math.Abs((changeCounter % 30) - 15) / 15f;
            }
        }

        public PowerUpItem(int delay, float x, float y)
            : base(0, delay, new SizeF(Z, Z)) {

            this.x = x;
            this.y = y;
            // The direction is either 200 + rand(20) or 320 + rand(20), two ranges 120 apart.
            int d = Functions.rand(20) + 200 + Functions.rand(2) * 120;
            vx = SPEED * Functions.Cos(d);
            vy = SPEED * Functions.Sin(d);
            // The speed magnitudes are kept so that a bounce can restore the original speed with
            // the right sign.
            BaseVX = Math.Abs(vx);
            BaseVY = Math.Abs(vy);
            switch (Functions.rand(2)) {
            case 0:
                itemType = ItemType.Gun;
                break;
            case 1:
                itemType = ItemType.Laser;
                break;
            default:
                itemType = ItemType.Gun;
                break;
            }
            // The random starting phase puts nearby items out of step in both their switching and
            // their glow.
            changeCounter = Functions.rand(0, 90);
            pattern = 0;
            // Laser frames start 5 patterns after Gun frames, the same offset Draw uses.
            mainGraphic = new Sprite(x, y, Z, Sprite.PowerUpItem, itemType == ItemType.Laser ? 5 : 0);
            lightGraphic = new Sprite(x, y, Z + 1, Sprite.PowerUpItem, lightPattern);
            lightGraphic.Alpha = lightAlpha;
            mainGraphic.Visible = false;
            lightGraphic.Visible = false;
            colRect = new colRectangle(new RectangleF(0, 0, SIZE.Width, SIZE.Height));

            this.onDraw = this.Draw;
            this.action = this.Move;
            this.initialAction = this.FirstAction;
        }


        private void FirstAction() {
            mainGraphic.Visible = true;
            lightGraphic.Visible = true;
        }


        private void Move() {
            glowAnimation();
            x += vx;
            y += vy;
            // While the frame count is below MAXFRAME, the item bounces and switches type. After
            // that it keeps its last velocity and type until it leaves the frame.
            if (frame < MAXFRAME) {
                // Setting the sign instead of flipping it keeps the item from jittering if it
                // stays past an edge for more than one frame.
                if (x < sample.clipped.Left + SIZE.Width / 2) {
                    vx = BaseVX;
                } else if (x > sample.clipped.Right - SIZE.Width / 2) {
                    vx = -BaseVX;
                }
                if (y < sample.clipped.Top + SIZE.Height / 2) {
                    vy = BaseVY;
                } else if (y > sample.clipped.Bottom - SIZE.Height / 2) {
                    vy = -BaseVY;
                }

                // The counter counts up to 180 and then switches on the next frame, so each type
                // lasts 181 frames.
                if (changeCounter == CHANGE_INTERVAL) {
                    itemType = itemType == ItemType.Gun ? ItemType.Laser : ItemType.Gun;
                    changeCounter = 0;
                } else {
                    changeCounter++;
                }
            }
            frame++;
            if (this.isFrameOut()) {
                this.Die();
            }
            colRect.CenterX = x;
            colRect.CenterY = y;
            if (MyShip.isCollisioned(colRect)) {
                SoundManager.PlaySE(SoundManager.SEType.PowItem1);
                if (itemType == ItemType.Gun) {
                    MyShip.GunLevel++;
                } else if (itemType == ItemType.Laser) {
                    MyShip.LaserLevel++;
                }
                Die();
            }
        }


        private void glowAnimation() {
            // Post-increment, so the frame advances every GLOW_INTERVAL + 1 calls and bounces
            // between 0 and 4.
            if (glowCounter++ == GLOW_INTERVAL) {
                glowCounter = 0;
                // The direction is reversed before the step, so the frames run 0, 1, 2, 3, 4, 3,
                // 2, 1, 0, 1 and so on.
                if (pattern + patternDiff < 0 || N_GLOW_PAT <= pattern + patternDiff) {
                    patternDiff = -patternDiff;
                }
                pattern += patternDiff;
            }
        }


        private void Draw() {
            mainGraphic.X = x;
            mainGraphic.Y = y;
            lightGraphic.X = x;
            lightGraphic.Y = y;
            // The offset of 5 picks the Laser frames. It follows itemType every frame, so a type
            // switch shows at once.
            mainGraphic.pattern = pattern + (itemType == ItemType.Gun ? 0 : 5);
            lightGraphic.pattern = lightPattern;
            lightGraphic.Alpha = lightAlpha;
        }


        /// <summary>
        /// This does not call base.Die. It marks the item dead and releases both sprites.
        /// </summary>
        protected override void Die() {
            deadFlag = true;
            mainGraphic.Dispose();
            lightGraphic.Dispose();
        }
    }
}
