/*
 * Parts of a larger enemy that follow its body. Each SubPart turns the body's point, angle and z
 * into its own through an offset, then moves its collision group and appearance to match.
 * MotionSubPart adds an animation that moves the appearance further after the offset is applied,
 * so its position, angle and z are read from the appearance instead of the offset. A destroyed
 * part stops updating and reports no collisions.
 */
using System.Drawing;

namespace sample {
    /// <summary>
    /// 敵全体の中のパーツで、パーツ毎の挙動を持たないもの
    /// </summary>
    class SubPart {
        protected OffsetedPoint location;
        protected CollisionGroup collisionGroup;
        protected GameObjectAppearance appearance;

        /// <summary>
        /// 破壊された（終わったり、当たったりして死んだ）
        /// </summary>
        public bool Destroyed { get; private set; }

        /// <summary>
        /// フレーム更新があった時の処理
        /// </summary>
        /// <param name="basePoint"></param>
        /// <param name="baseAngle"></param>
        /// <param name="baseZ"></param>
        public virtual void Update(PointF basePoint, Angle baseAngle, float baseZ) {
            // After Destroy, nothing moves, so the part's collision stays where it was;
            // IsCollisioned already returns false for it.
            if (Destroyed) return;
            // The location is updated first, so the collision group and the appearance both use
            // this frame's point, angle and z.
            location.Update(basePoint, baseAngle, baseZ);

            if (collisionGroup != null) {
                collisionGroup.Update(location.Point2d.X, location.Point2d.Y, location.Angle);
            }
            if (appearance != null) {
                appearance.Update(location.Point2d, location.Angle, location.Z);
            }
        }

        /// <summary>
        /// 敵本隊が死んだとき死に、エフェクトを出して見えなくなる。
        /// コリジョンは次の更新命令が来なくなるので自然と消える
        /// </summary>
        public virtual void Destroy() {
            // Repeated calls do nothing, so the appearance is destroyed only once.
            if (Destroyed) return;
            Destroyed = true;
            appearance.Destroy();
        }

        /// <summary>
        /// プレイヤーに敵の弾が当たったかどうか
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public virtual bool IsCollisioned(Collision c) {
            // No collision group, or a destroyed part, means no hit.
            if (collisionGroup == null || Destroyed) {
                return false;
            }
            return collisionGroup.IsCollisioned(c);
        }

        public virtual void Hit() {
            // Forwards the hit to the appearance when there is one; parts without an appearance
            // ignore it.
            if (appearance != null) appearance.Hit();
        }

        public virtual PointF Location {
            get { return location.Point2d; }
        }

        public virtual Angle Angle {
            get { return location.Angle; }
        }

        public virtual float Z {
            get { return location.Z; }
        }
    }

    /// <summary>
    /// 独立した動き・外見を持つSubPart
    /// </summary>
    class MotionSubPart : SubPart {
        Animation.AnimationSet motion;

        public CollisionGroup Collisions {
            get { return collisionGroup; }
            set { collisionGroup = value; }
        }

        /// <summary>
        /// Read from the appearance because the motion moves it after the offset; the location
        /// holds only the value before the motion.
        /// </summary>
        public override Angle Angle {
            get {
                return appearance.Angle;
            }
        }

        public override PointF Location {
            get {
                return appearance.Position;
            }
        }

        public override float Z {
            get {
                return appearance.Z;
            }
        }

        /// <summary>
        /// 最初はコリジョンないのね
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="offsetAngle"></param>
        /// <param name="offsetZ"></param>
        /// <param name="pattern"></param>
        /// <param name="patternNumber"></param>
        /// <param name="motion"></param>
        public MotionSubPart(PointF offset, Angle offsetAngle, float offsetZ, Sprite.SpritePattern pattern,
            int patternNumber, int hitPatternDiff, Animation.AnimationSet motion) {
            // Starts without a collision group; one can be attached later through Collisions. The
            // sprite is created at the origin and placed by the first Update.
            this.motion = motion;

            //移動の際に中身の更新が必要
            location = new OffsetedPoint(offset, offsetAngle, offsetZ);
            //見た目
            appearance = new GameObjectAppearance(new Sprite(0.0f, 0.0f, 0.0f, pattern, patternNumber, true),
                new PointF(0, 0), new Angle(0.0f), 0.0f, hitPatternDiff);
        }

        public void BeginMotion() {
            // Starts the animation passed to the constructor; Update applies it to the appearance
            // each frame.
            motion.Start();
        }

        public override void Update(PointF basePoint, Angle baseAngle, float baseZ) {
            //オフセット更新
            base.Update(basePoint, baseAngle, baseZ);

            //最後に見た目を動かす。（じゃないと、根元の角度で、絵を動かすことになっちゃう）
            motion.Update(appearance);
        }
    }
}
