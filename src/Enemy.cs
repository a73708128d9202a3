/*
 * Base for enemies. Each enemy registers itself in a shared linked list as well as in the
 * GameObject slot table. Subclasses call the protected helpers to spawn bullets aimed at an angle
 * or at the player, splinter debris and mid-size explosions. Most Fire overloads funnel into the
 * nine-argument form, filling bullet defaults from the EnemyBullet tables keyed by EnBulletType.
 * Each enemy keeps its own list node so GameObject.RemoveObject can unlink it through remove when
 * its slot is freed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SdlDotNet.Core;

namespace sample {
    /// <summary>
    /// 敵キャラの抽象クラス
    /// </summary>
    abstract class Enemy : GameObject {
        public abstract void onDestroyed();
        public abstract ColType isCollisioned(Collision c);
        protected const float BASE_Z = 30;

        /// <summary>
        /// 当たり判定機能をもつ弾かどうか
        /// </summary>
        public bool IsBullet { get; protected set; }
        /// <summary>
        /// Shared by every enemy; the constructor appends to it while holding a lock on the list
        /// itself.
        /// </summary>
        public static LinkedList<Enemy> enemies = new LinkedList<Enemy>();
        /// <summary>
        /// Kept so remove can unlink this exact entry directly instead of searching the list.
        /// </summary>
        private LinkedListNode<Enemy> node;
        protected int ef;
        public float armor = 1.0f;//敵の体力 1であれば一回で死ぬ。

        public static float nBulletVel, lBulletVel;  //通常弾レーザー弾の速度　ゲームバランス調整に使う

        /// <summary>
        /// The base gets priority + 1, so an enemy sorts one step ahead of an object given the same
        /// priority, since GameObject.CompareTo puts higher priorities first.
        /// </summary>
        public Enemy(int priority, int delay, SizeF fOutSize):base(priority + 1, delay, fOutSize) {
            lock (enemies) {
                node = new LinkedListNode<Enemy>(this);//ノードの追加
                enemies.AddLast(node);
            }
        }
        public Enemy(int priority, int delay)
            : this(priority, delay, new SizeF(0, 0)) { }
        public Enemy(int priority)
            : this(priority, 0) { }

        //継承先でこのメソッドをオーバーライドする場合は、
        //ベースクラスのEnemy以下の継承クラスのメソッドを呼ぶこと
        public override void act() {
            base.act();
        }
        /// <summary>
        /// 自由なタイミングで使えない。ノードらしからぬ挙動をするかも
        /// </summary>
        public void remove() {
            // Called from GameObject.RemoveObject when a dead enemy's slot is released; it unlinks
            // only this enemy's own node.
            enemies.Remove(node);
        }

        protected void Fire(float angle, float speed, Sprite.SpritePattern spritePattern, float z, int interval, float omega, SizeF size, int delay, PointF position) {
            // The angle is truncated toward zero to a multiple of 5 before Cos and Sin: 47.9
            // becomes 45 and -7 becomes -5. The bullet object is not kept here.
            EnemyBullet bullet = new EnemyBullet(delay, spritePattern, interval, position.X, position.Y, z, speed * Functions.Cos((int)(angle / 5) * 5), speed * Functions.Sin((int)(angle / 5) * 5), omega, size);
        }
        protected void Fire(float angle, float speed, Sprite.SpritePattern spritePattern, float z, int interval, float omega, SizeF size, int delay) {
            // Fires from the enemy's current x, y.
            Fire(angle, speed, spritePattern, z, interval, omega, size, delay, new PointF(x, y));
        }
        protected void Fire(float angle, float speed, Sprite.SpritePattern spritePattern, float omega, SizeF size, PointF position) {
            // The bullet is fired from the given position.
            Fire(angle, speed, spritePattern, EnemyBullet.BASE_Z, 0, omega, size, 0, position);
        }
        protected void Fire(float angle, float speed, Sprite.SpritePattern spritePattern, float omega, SizeF size) {
            Fire(angle, speed, spritePattern, EnemyBullet.BASE_Z, 0, omega, size, 0);
        }

        //弾の種類を決めて打つ
        protected void Fire(float angle, float speed, EnBulletType btype, PointF position) {
            // The sprite pattern, interval, omega and size all come from the per-type tables, with
            // z at EnemyBullet.BASE_Z and no delay.
            Fire(angle, speed, EnemyBullet.bulletSpritePattern[btype], EnemyBullet.BASE_Z, EnemyBullet.bulletInterval[btype],
                EnemyBullet.bulletOmega[btype], EnemyBullet.bulletSize[btype], 0, position);
        }
        protected void Fire(float angle, float speed, EnBulletType btype) {
            Fire(angle, speed, btype, new PointF(x, y));
        }
        protected void Fire(float speed, EnBulletType btype) {
            // Aims at the player. Atan of the offset (dy, dx) is passed as the angle, so the
            // nine-argument form still snaps the aim to a multiple of 5.
            Fire(Functions.Atan((MyShip.point.Y - y), (MyShip.point.X - x)), speed, EnemyBullet.bulletSpritePattern[btype],
                EnemyBullet.BASE_Z, EnemyBullet.bulletInterval[btype], EnemyBullet.bulletOmega[btype],
                EnemyBullet.bulletSize[btype], 0, new PointF(x, y));
        }
        protected void Fire(float angle, float speed, EnBulletType btype, float sx, float sy) {
            // Builds the bullet directly at (sx, sy). The enemy's own delay field is passed as the
            // bullet's delay, and the angle is snapped the same way.
            new EnemyBullet(delay, EnemyBullet.bulletSpritePattern[btype], EnemyBullet.bulletInterval[btype], sx, sy, EnemyBullet.BASE_Z, speed * Functions.Cos((int)(angle / 5) * 5), speed * Functions.Sin((int)(angle / 5) * 5), EnemyBullet.bulletOmega[btype], EnemyBullet.bulletSize[btype]);
        }
        protected Angle GetDirectionToPlayer() {
            // Unlike the aimed Fire, this angle is not snapped to multiples of 5.
            return new Angle(Functions.Atan(MyShip.point.Y - y, MyShip.point.X - x));
        }

        /// <summary>
        /// 汎用的に使えそうなので、Enemyで実装しておく
        /// </summary>
        protected void throwSplinters(float x, float y, float z, Splinter.Type[] spType,
            float offsetWidth, float offsetHeight, float scaleMin, float scaleMax, int nMin, int nMax, float altitude) {
            // The number of pieces comes from Functions.rand(nMin, nMax + 1).
            int splinters = Functions.rand(nMin, nMax + 1);
            for (int i = 0; i < splinters; i++) {
                // Each splinter gets its own scale. rand / int.MaxValue gives a fraction from 0 to
                // 1, which is mapped onto scaleMin..scaleMax: with 0.5 and 0.8, a fraction of one
                // half gives 0.65.
                new Splinter(x, y, z, spType, offsetWidth, offsetHeight,
                    scaleMin + (Functions.rand(0, int.MaxValue)) / (float)int.MaxValue * (scaleMax - scaleMin), altitude);
            }
        }

        protected void throwSplinters(float x, float y, float z, Splinter.Type[] spType, float offsetWidth, float offsetHeight,
            float scaleMin, float scaleMax, int nMin, int nMax) {
            // The default altitude is 100.
            throwSplinters(x, y, z, spType, offsetWidth, offsetHeight, scaleMin, scaleMax, nMin, nMax, 100);
        }
        /// <summary>
        /// 中型の敵を倒したときに出る中型幾何学模様爆発
        /// </summary>
        protected void middleExplosion(float scale, int num, float x, float y, SoundManager.SEType se, float altitude) {
            new MiddleExplosion(scale, num, x, y, se, altitude);
        }
        protected void middleExplosion(float scale, int num, float x, float y, SoundManager.SEType se) {
            middleExplosion(scale, num, x, y, se, 100);
        }
        protected void middleExplosion(float scale, int num) {
            // Uses the enemy's current position and the Middle01 sound effect.
            middleExplosion(scale, num, x, y, SoundManager.SEType.Middle01);
        }
        protected void middleExplosion() {
            // Default explosion: scale 1.0 with 8 pieces.
            middleExplosion(1.0f, 8);
        }
    }
}
