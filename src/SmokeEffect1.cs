/*
 * A smoke puff sprite that drifts in a random direction at under one pixel a frame, climbs 1 in Z
 * each frame and grows by scaler each frame. Its colour channels start at the given value and rise
 * every frame under inverse-multiply blending, and its pattern advances every 3 frames. When the
 * pattern reaches the last of 16, the puff removes itself, and onDraw copies the position to the
 * sprite.
 */
using System;
using static sample.sample;

namespace sample
{
    //煙エフェクト
    //GameObjectが必要な理由は、消される側が２つあるから
    class SmokeEffect1 : GameObject
    {
        const int N_PATTERN = 16;
        Sprite.SpritePattern DEFAULT_PATTERN = Sprite.InvSmoke;

        const int INTERVAL = 3;
        const float INITIAL_ALPHA = 0.2f;
        /// <summary>
        /// This is negative, so subtracting it raises Red, Green and Blue: starting from 0.2, they
        /// reach about 0.39 after 45 updates.
        /// </summary>
        const float ALPHA_REDUCE_RATE = -0.004166667f;
        Sprite graphic;
        const bool hasShadow = false;
        float vx, vy;
        float vz;

        float scaler;

        int counter;

        public float Altitude
        {
            get
            {
                return graphic.Altitude;
            }
            set
            {
                graphic.Altitude = value;
            }
        }
        readonly float initialAlpha;
        public SmokeEffect1(float x, float y, float z, float scale, float scaler, float initailAlpha)
            : base(0, 0)
        {
            this.x = x;
            this.y = y;
            initialAlpha = initailAlpha;
            graphic = new Sprite(x, y, z, DEFAULT_PATTERN, 0);
            // The square root of scale is the starting magnification, so for example scale 4 gives
            // 2.
            graphic.magniX = graphic.magniY = (float)Math.Sqrt(scale);
            graphic.Red = graphic.Green = graphic.Blue = initialAlpha;
            graphic.AlphaOption = AlphaOptions.inversedMultiple;
            graphic.Degree = Functions.rand(0, 360);
            graphic.HasShadow = hasShadow;
            // The sprite is hidden but still updated, so the puff lives and dies on the same
            // schedule.
            if (smokeMode == sample.SmokeRenderingMode.Off)
            {
                graphic.Visible = false;
            }
            vz = 1;
            float r = Functions.rand(0, 100) / 100f;
            int d = Functions.rand(0, 360);
            vx = Functions.Cos(d) * r;
            vy = Functions.Sin(d) * r;
            this.scaler = scaler;
            //Actionのセット
            action = update;
            //Drawのセット
            onDraw = updateGraphicPosition;
        }
        public SmokeEffect1(float x, float y, float z, float scale, float scaler)
            : this(x, y, z, scale, scaler, INITIAL_ALPHA)
        {
        }

        void update()
        {
            // Checked before moving: pattern 15 is reached on the 45th update, so the 46th update
            // disposes the puff.
            if (graphic.pattern == N_PATTERN - 1)
            {
                Die();
                return;
            }
            this.x += vx;
            this.y += vy;
            graphic.Z += vz;

            graphic.magniX *= scaler;
            graphic.magniY *= scaler;
            graphic.Red -= ALPHA_REDUCE_RATE;
            graphic.Green -= ALPHA_REDUCE_RATE;
            graphic.Blue -= ALPHA_REDUCE_RATE;

            //煙フレームの更新処理
            if ((++counter) == INTERVAL)
            {
                counter = 0;
                graphic.pattern++;
            }
        }
        void updateGraphicPosition()
        {
            graphic.X = x;
            graphic.Y = y;
        }
        #region 消滅関数
        protected override void Die()
        {
            graphic.Dispose();
            deadFlag = true;
        }
        #endregion
    }
}
