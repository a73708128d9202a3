/*
 * An enemy projectile that flies in a straight line at a constant per-frame velocity scaled by the
 * game rank. Per-type tables hold the sprite pattern, hitbox size, spin and animation interval for
 * each bullet type. The type-based constructor reads those tables, turns speed and angle into
 * velocity components and chains to the main constructor. Each frame, Move advances the position
 * and hitbox and kills the bullet once it is past the margin around the clipped area, while Draw
 * syncs the sprite, spins it and steps its animation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

using SdlDotNet.Graphics;
using SdlDotNet.Core;
using static sample.sample;

namespace sample {
    class EnemyBullet : Enemy {
        public const float BASE_Z = 70f;

        Sprite graphic;
        colRectangle colRect;

        int animeInterval;
        int animeCounter;

        float vx, vy;
        float omega;

        /// <summary>
        /// The four tables are filled only for normal and large in the static constructor; any
        /// other type makes the type-based constructor fail on lookup.
        /// </summary>
        public static Dictionary<EnBulletType, float> bulletOmega;
        public static Dictionary<EnBulletType, Sprite.SpritePattern> bulletSpritePattern;
        public static Dictionary<EnBulletType, SizeF> bulletSize;
        public static Dictionary<EnBulletType, int> bulletInterval;

        static EnemyBullet() {
            bulletOmega = new Dictionary<EnBulletType, float>();
            bulletSize = new Dictionary<EnBulletType, SizeF>();
            bulletSpritePattern = new Dictionary<EnBulletType, Sprite.SpritePattern>();
            bulletInterval = new Dictionary<EnBulletType, int>();

            bulletOmega.Add(EnBulletType.normal, 0);
            bulletSpritePattern.Add(EnBulletType.normal, Sprite.EnemyBullet1);
            bulletSize.Add(EnBulletType.normal, new SizeF(6, 6));
            bulletInterval.Add(EnBulletType.normal, 1);

            bulletOmega.Add(EnBulletType.large, 0);
            bulletSpritePattern.Add(EnBulletType.large, Sprite.EnemyBullet2);
            bulletSize.Add(EnBulletType.large, new SizeF(12, 12));
            bulletInterval.Add(EnBulletType.large, 1);
        }

        /// <summary>
        /// Any type other than normal or large throws ArgumentException.
        /// </summary>
        public static float GetBulletSpeed(EnBulletType type) {
            switch (type) {
                case EnBulletType.normal:
                    return Enemy.nBulletVel;
                case EnBulletType.large:
                    return Enemy.lBulletVel;
                default:
                    throw new ArgumentException();
            }
        }
        private static Action rs;

        //コンストラクタ
        public EnemyBullet(int delay, Sprite.SpritePattern spritePattern, int interval,
                        float x, float y, float z, float vx, float vy, float omega, SizeF size)
            : base(0, delay) {
            this.x = x;
            this.y = y;

            // Rank scales only the stored velocity; the sprite heading below uses the unscaled vy
            // and vx, so it is the same for any positive Rank. With vx 4 and Rank 1.5, the bullet
            // moves 6 units per frame.
            this.vx = vx * GameVariables.Rank;
            this.vy = vy * GameVariables.Rank;
            this.omega = omega;

            // Atan(vy, vx) turns the sprite to face the direction of travel.
            graphic = new Sprite(x, y, z, spritePattern, 0, Functions.Atan(vy, vx), 1f,
                AlphaOptions.normal, 1, 1, false);

            animeInterval = interval;
            // The rectangle starts with its corner at (x, y); Move re-centres it on the bullet
            // every frame.
            colRect = new colRectangle(new RectangleF(new PointF(x, y), size));

            animeCounter = 0;
            action = Move;          //行動
            onDraw = Draw;          //描画
            afterDraw = delegate { };
            IsBullet = true;        //フラグ
        }

        //コンストラクタ
        public EnemyBullet(EnBulletType type, float x, float y, float angle, float z = BASE_Z, int delay = 0)
            : this(delay, bulletSpritePattern[type], bulletInterval[type],
                    x, y, z, GetBulletSpeed(type) * Functions.Cos(angle), GetBulletSpeed(type) * Functions.Sin(angle),
                    bulletOmega[type], bulletSize[type]) { }

        //行動
        private void Move() {
            // The velocity has no acceleration, so the path is straight.
            x += vx;
            y += vy;
            colRect.CenterX = x;
            colRect.CenterY = y;

            if (isFrameOut()) {
                Die();
            }
        }

        //描画
        private void Draw() {
            graphic.X = x;
            graphic.Y = y;
            // Spin is omega degrees per frame; both table entries use 0.
            graphic.Degree += omega;

            // An interval of 0 or less turns animation off. With interval n the pattern advances
            // once every n+1 frames, because the counter must climb from 0 to n first. With
            // interval 1, it advances every second frame.
            if (animeInterval > 0) {
                if (animeCounter >= animeInterval) {
                    graphic.pattern += 1;
                    animeCounter = 0;
                } else {
                    animeCounter++;
                }
            }

        }

        //当たり判定矩形を描画
        [Conditional("DEBUG")]
        private void DrawRect() {
            Sprite.DrawRect(colRect.Rect, Color.Green);
        }

        public override void onDestroyed() {
            Die();
        }

        //衝突判定を受けた
        public override ColType isCollisioned(Collision c) {
            // Checking deadFlag stops a bullet that has already died from reporting further hits.
            if (!deadFlag && colRect.isCollisioned(c)) {
                return ColType.Collisioned;
            } else {
                return ColType.NotCollisioned;
            }
        }

        protected override void Die() {
            graphic.Dispose();
            deadFlag = true;
        }

        //描画範囲を外れた
        public override bool isFrameOut() {
            // True once the bullet is more than half of fOutSize beyond any edge of the clipped
            // rectangle. With clipped.X 0 and fOutSize.Width 40, it is out when x < -20.
            return (x - clipped.X < -fOutSize.Width / 2
                    || x - clipped.X - clipped.Width > fOutSize.Width / 2
                    || y - clipped.Y < -fOutSize.Height / 2
                    || y - clipped.Y - clipped.Height > fOutSize.Height / 2);
        }
    }
}
