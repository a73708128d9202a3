/*
 * Debris pieces thrown from explosions. Each one adds itself to SplinterManager when it is built.
 * Move advances one frame: it moves the piece in the plane, subtracts the shared scroll speed from
 * y, raises or lowers its altitude under a gravity scaled by mass, spins it and cycles eight
 * animation frames. The piece gets darker as its altitude drops and dies below -20.
 * UpdateGraphicPosition copies its position and frame to the sprite. Every fourth splinter created
 * leaves a trail of smoke.
 */
using System;

namespace sample {
    // 背景に散るデブリの表現
    class Splinter {
        /// <summary>
        /// Shared by all splinters and subtracted from every splinter's y velocity each frame.
        /// </summary>
        static float scrollSpeed = 1;

        /// <summary>
        /// Dividing a value by 16 picks its group, which indexes spritePattern, defaultM and
        /// defaultScale. The value mod 16, times 8, is its first frame. For example, MiddleYellow
        /// (19) is group 1 with base frame 24, and Pipe (35) is group 2 with base frame 24.
        /// </summary>
        public enum Type {
            LargeRed, LargeGreen, LargeBlue, LargeYellow, LargeBrown, LargeViolet, LargeDarkRed, LargeDarkBlue,
            MiddleRed = 16, MiddleGreen, MiddleBlue, MiddleYellow, MiddleBrown, MiddleViolet, MiddleDarkRed, MiddleDarkBlue,
            LargeGray = 32, MiddleGray, MiddleDarkGray,
            Pipe = 35
        }

        public const float MAX_VEL = 4;
        public const float MIN_VEL = 0.5f;
        public const float MAX_VZ = 2;
        public const float MIN_VZ = 0.8f;
        /// <summary>
        /// With a drag coefficient of 0, the drag lines in Move leave the plane velocity unchanged.
        /// </summary>
        const float Cd = 0;
        /// <summary>
        /// vz falls by m * Cg each frame. For a group 0 piece that is 0.75 * 0.035 = 0.02625.
        /// </summary>
        const float Cg = 0.035f;
        public const float MAX_OMEGA = 15;
        public const float MIN_OMEGA = -15;
        public const int MIN_INTERVAL = 1;
        public const int MAX_INTERVAL = 4;
        const int MAX_PATTERN = 8;
        public const float MAX_SCALE = 1.5f;
        public const float MIN_SCALE = 0.5f;
        const int SMOKE_INTERVAL = 5;
        float[] defaultM = new float[] { 0.75f, 0.6f, 0.55f };
        Sprite.SpritePattern[] spritePattern = new Sprite.SpritePattern[] { Sprite.Splinter1, Sprite.Splinter2, Sprite.GraySplinter1 };
        float[] defaultScale = new float[] { 1, 0.9f, 0.7f };
        Sprite graphic;
        static int smokeEffectCounter;

        float x, y;
        public bool deadFlag;
        float vx, vy, vz;
        float m;
        float omega;
        int interval, animCounter;
        readonly int basePat;
        int pattern;
        bool withSmoke;
        int smokeCounter;

        public static void SetScrollSpeed(float v) {
            scrollSpeed = v;
        }

        public static void ResetScrollSpeed() {
            scrollSpeed = 1;
        }


        /// <summary>
        /// Speed, vertical speed, spin, frame interval and scale are all clamped to their MIN and
        /// MAX constants before use.
        /// </summary>
        public Splinter(float x, float y, float z, float moveAngle, float vel, float vz, Type type, float scale, float angle, float omega, int interval, float altitude) {
            // 速度はここで制限すると
            if (vel > MAX_VEL) {
                vel = MAX_VEL;
            } else if (vel < MIN_VEL) {
                vel = MIN_VEL;
            }
            if (vz > MAX_VZ) {
                vz = MAX_VZ;
            } else if (vz < MIN_VZ) {
                vz = MIN_VZ;
            }
            if (omega > MAX_OMEGA) {
                omega = MAX_OMEGA;
            } else if (omega < MIN_OMEGA) {
                omega = MIN_OMEGA;
            }
            if (interval > MAX_INTERVAL) {
                interval = MAX_INTERVAL;
            } else if (interval < MIN_INTERVAL) {
                interval = MIN_INTERVAL;
            }
            if (scale > MAX_SCALE) {
                scale = MAX_SCALE;
            } else if (scale < MIN_SCALE) {
                scale = MIN_SCALE;
            }

            this.x = x;
            this.y = y;
            this.basePat = (int)type % 16 * 8;
            this.pattern = Functions.rand(0, MAX_PATTERN);
            this.graphic = new Sprite(x, y, z, spritePattern[(int)type / 16], this.basePat + this.pattern, angle, 1, AlphaOptions.normal, defaultScale[(int)type / 16] * scale, defaultScale[(int)type / 16] * scale, true);
            this.graphic.Altitude = altitude;
            this.vx = vel * (float)Math.Cos(moveAngle);
            this.vy = vel * (float)Math.Sin(moveAngle);
            this.vz = vz;
            this.m = defaultM[(int)type / 16];
            this.omega = omega;
            this.interval = interval;
            // The counter is static, so the smoke choice cycles across all splinters, not within
            // one explosion.
            this.withSmoke = (smokeEffectCounter++ % 4 == 0) ? true : false;

            SplinterManager.Add(this);
        }


        /// <summary>
        /// Scatters the start point inside an offsetWidth by offsetHeight box centred on (x, y).
        /// The speed, spin, angle and type from typeSet are all random.
        /// </summary>
        public Splinter(float x, float y, float z, Type[] typeSet, float offsetWidth, float offsetHeight, float scale, float altitude)
            : this(x + rand(-offsetWidth / 2, offsetWidth / 2),
                   y + rand(-offsetHeight / 2, offsetHeight / 2),
                   z,
                   Functions.rand(0, 360),
                   rand(MIN_VEL, MAX_VEL), rand(MIN_VZ, MAX_VZ),
                   typeSet[Functions.rand(0, typeSet.Length)],
                   scale, rand(0, 360), rand(MIN_OMEGA, MAX_OMEGA), Functions.rand(1, 5), altitude) {
        }


        /// <summary>
        /// Same as the constructor above, with the altitude fixed at 100.
        /// </summary>
        public Splinter(float x, float y, float z, Type[] typeSet, float offsetWidth, float offsetHeight, float scale)
            : this(x + rand(-offsetWidth / 2, offsetWidth / 2),
                   y + rand(-offsetHeight / 2, offsetHeight / 2),
                   z,
                   Functions.rand(0, 360),
                   rand(MIN_VEL, MAX_VEL), rand(MIN_VZ, MAX_VZ),
                   typeSet[Functions.rand(0, typeSet.Length)],
                   scale, rand(0, 360), rand(MIN_OMEGA, MAX_OMEGA), Functions.rand(1, 5), 100) {
        }


        /// <summary>
        /// Same again, with a random scale between MIN_SCALE and MAX_SCALE.
        /// </summary>
        public Splinter(float x, float y, float z, Type[] typeSet, float offsetWidth, float offsetHeight)
            : this(x, y, z, typeSet, offsetWidth, offsetHeight, rand(MIN_SCALE, MAX_SCALE)) {
        }


        public float Altitude {
            get { return graphic.Altitude; }
        }


        public void Move() {
            x += vx;
            y += vy - scrollSpeed;
            graphic.Altitude += vz;
            graphic.Z += vz * 0.5f;
            graphic.Degree += omega;
            // Post-increment, so the frame advances every interval + 1 calls and wraps after 8
            // frames.
            if (animCounter++ == interval) {
                animCounter = 0;

                if (++pattern == MAX_PATTERN) {
                    pattern = 0;
                }
            }

            vx -= Cd * vx * vx * Math.Sign(vx);
            vy -= Cd * vy * vy * Math.Sign(vy);
            vz -= m * Cg;

            if (withSmoke) {
                // Every SMOKE_INTERVAL + 1 = 6 frames, a puff spawns at the splinter's altitude,
                // sized to 0.2 of its scale.
                if (smokeCounter++ == SMOKE_INTERVAL) {
                    smokeCounter = 0;
                    new SmokeEffect1(x, y, graphic.Z - vz, graphic.magniX * 0.2f, 1).Altitude = graphic.Altitude;
                }
            }

            // Brightness is 1 at altitude 100 and 0.5 at altitude 0. For example, altitude 40
            // gives 1 - 0.6 * 0.5 = 0.7.
            graphic.Red = graphic.Green = graphic.Blue = 1 - (1 - graphic.Altitude / 100) * 0.5f;
            if (graphic.Altitude < -20) {
                Die();
            }
        }


        /// <summary>
        /// Position and frame reach the sprite only through this method, not through Move.
        /// </summary>
        public void UpdateGraphicPosition() {
            graphic.X = x;
            graphic.Y = y;
            graphic.pattern = this.basePat + this.pattern;
        }


        /// <summary>
        /// Scales Functions.rand over the int range down to a fraction.
        /// </summary>
        protected static float rand() {
            return Functions.rand(0, int.MaxValue) / (float)int.MaxValue;
        }


        /// <summary>
        /// Maps that fraction linearly onto the range from min to max.
        /// </summary>
        protected static float rand(float min, float max) {
            return min + rand() * (max - min);
        }


        /// <summary>
        /// Releases the sprite and sets deadFlag, so the object must not be moved after this.
        /// </summary>
        public void Die() {
            graphic.Dispose();
            deadFlag = true;
        }
    }
}
