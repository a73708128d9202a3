/*
 * Base for mid-size enemies made of several collision rectangles, with armor-based damage, a
 * one-frame hit flash and offsets that rotate with the body. Three parallel arrays, indexed by
 * collision number, hold the rectangles, their offsets from the enemy's x, y and their sizes.
 * setCollision builds the rectangles and updateCollisionPosition moves them as the body turns.
 * isCollisioned checks the rectangles in order and applies damage for the first one touched,
 * unless outOfSafezone refuses it.
 */
using System.Drawing;
using SdlDotNet.Core;
using sample.Scenes;

namespace sample {
    /// <summary>
    /// 中型の抽象クラス。
    /// </summary>
    abstract class MidEnemyA : Enemy {
        protected const float BASE_Z = 25;
        protected const int DEFAULT_PRIORITY = 300;
        protected bool flashFlag; //このフラグは1フレーム文しか効かない
        protected bool previousFlash;//1フレーム前のフラッシュフラグ
        protected colRectangle[] collisions;
        protected PointF[] collisionOffsets; //コリジョンはできるだけ浮動小数のを使いましょう
        protected SizeF[] collisionSize;
        protected float defaultSplinterScaleMin = 0.5f;
        protected float defaultSplinterScaleMax = 0.8f;

        public MidEnemyA(int numOfCollisions, int priority, int delay)
            : base(priority, delay) {
            // All three arrays share the same length and index, so entry i of each describes the
            // same rectangle.
            collisions = new colRectangle[numOfCollisions];
            collisionOffsets = new PointF[numOfCollisions];
            collisionSize = new SizeF[numOfCollisions];
        }
        public MidEnemyA(int numOfCollisions, int priority, int delay, SizeF fOutSize)
            : base(priority, delay, fOutSize) {
            collisions = new colRectangle[numOfCollisions];
            collisionOffsets = new PointF[numOfCollisions];
            collisionSize = new SizeF[numOfCollisions];
        }

        public override void act() {
            // The flag is saved and then cleared, so a flash lasts one frame. Together with the
            // previousFlash test below, hits landing every frame make the flash show only on
            // alternate frames.
            previousFlash = flashFlag;
            flashFlag = false;
            base.act();
        }

        public override ColType isCollisioned(Collision c) {
            // Once the enemy is dead or its armor is used up, every hit reports NotCollisioned.
            if (!deadFlag && armor > 0) {
                foreach (var i in collisions) {
                    if (i.isCollisioned(c)) {
                        if (outOfSafezone()) {
                            if (!previousFlash) { //1フレーム前にフラッシュしてなければ
                                flashFlag = true;
                            }

                            // With armor 3 and power 1, three hits return Damaged, Damaged, then
                            // Collisioned. Only one rectangle is charged per call, because the
                            // loop returns.
                            armor -= c.power;
                            if (armor <= 0) {
                                // onDestroyed runs inside the hit check, on the hit that takes
                                // armor to 0 or below.
                                onDestroyed();
                                return ColType.Collisioned;
                            } else {
                                return ColType.Damaged;
                            }
                        } else {//セーフゾーンの場合
                            // A hit in the safe zone neither reduces armor nor flashes.
                            return ColType.NotDamaged;
                        }
                    }
                }
            }
            return ColType.NotCollisioned;
        }

        /// <summary>
        /// 自機が安全地帯から飛び出してない限りダメージは与えない。
        /// 他オブジェクトとのコリジョンは考慮しない
        /// </summary>
        /// <returns></returns>
        protected virtual bool outOfSafezone() {//オーバーライド用の仮想メソッド 特に実装は必要ない。
            return true;
        }

        protected virtual void updateCollisionPosition(float angle) {
            float cos = Functions.Cos(angle);
            float sin = Functions.Sin(angle);

            for (int i = 0; i < collisions.Length; i++) {
                // Rotates each offset by the angle around (x, y). For an angle with cosine 0 and
                // sine 1, offset (10, 0) gives center (x, y + 10).
                collisions[i].CenterX = x + cos * collisionOffsets[i].X - sin * collisionOffsets[i].Y;
                collisions[i].CenterY = y + sin * collisionOffsets[i].X + cos * collisionOffsets[i].Y;
            }
        }

        protected virtual void setCollision() {
            for (int i = 0; i < collisions.Length; i++) {
                // Builds fresh rectangles from the current x, y plus each offset, with the stored
                // sizes.
                collisions[i] = new colRectangle(new RectangleF(x + collisionOffsets[i].X, y + collisionOffsets[i].Y,
                    collisionSize[i].Width, collisionSize[i].Height));
            }
        }

        protected void drawRects() {
            foreach (var l in collisions) {
                Sprite.DrawRect(l.Rect, System.Drawing.Color.White);
            }
        }
    }
}
