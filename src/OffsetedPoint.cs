/*
 * Tracks a point mounted on a moving base by keeping an offset position, angle and Z relative to
 * that base. Each Update rotates the offset position by the base angle, adds it to the base point,
 * and sums the angles and Z values. RotateTo and MoveTo only set targets and speeds; Update moves
 * the offsets toward those targets one step at a time.
 */
using System.Drawing;

namespace sample
{
    class OffsetedPoint
    {
        // Get
        public PointF Point2d { get; private set; }
        public float Z { get; private set; }
        public Angle Angle { get; private set; }

        // 現在値
        private PointF offset2d;
        private float offsetZ;
        private Angle offsetAngle;

        // 目標値
        private Angle targetOffsetAngle;
        /// <summary>
        /// Both speeds stay 0 until RotateTo or MoveTo sets them; the constructor makes the targets
        /// equal the current values, so nothing moves before that.
        /// </summary>
        private float angleChangeSpeed;
        private PointF targetOffset2d;
        private float offsetChangeSpeed;

        public OffsetedPoint(PointF offset2d, Angle offsetAngle, float offsetZ, PointF basePoint2d, Angle baseAngle, float baseZ)
        {
            targetOffset2d = this.offset2d = offset2d;
            targetOffsetAngle = this.offsetAngle = offsetAngle;
            this.offsetZ = offsetZ;

            // Fills the public values at construction, so they are valid before the first outside
            // Update.
            Update(basePoint2d, baseAngle, baseZ);
        }

        public OffsetedPoint(PointF offset2d, Angle offsetAngle, float offsetZ)
            : this(offset2d, offsetAngle, offsetZ, new PointF(), new Angle(), 0)
        {
        }

        public void Update(PointF basePoint2d, Angle baseAngle, float baseZ)
        {
            if (offsetAngle.Value != targetOffsetAngle.Value)
            {
                offsetAngle = offsetAngle.RotateTo(targetOffsetAngle, angleChangeSpeed);
            }

            if (offset2d != targetOffset2d)
            {
                float d = Functions.Dist(targetOffset2d.X - offset2d.X, targetOffset2d.Y - offset2d.Y);
                // Moves at most offsetChangeSpeed per Update. Within one step it snaps to the
                // target; otherwise each coordinate moves by its share of the gap times
                // offsetChangeSpeed / d.
                if (d < offsetChangeSpeed)
                {
                    offset2d = targetOffset2d;
                }
                else
                {
                    offset2d.X += (targetOffset2d.X - offset2d.X) / d * offsetChangeSpeed;
                    offset2d.Y += (targetOffset2d.Y - offset2d.Y) / d * offsetChangeSpeed;
                }
            }

            Angle = baseAngle + offsetAngle;

            // Rotating with the base keeps the offset fixed in the base's frame.
            var pointOffset = Functions.Rotate(offset2d, baseAngle);
            Point2d = new PointF(basePoint2d.X + pointOffset.X, basePoint2d.Y + pointOffset.Y);
            Z = baseZ + offsetZ;
        }

        public void RotateTo(Angle endOffsetAngle, float rotateSpeed)
        {
            targetOffsetAngle = endOffsetAngle;
            angleChangeSpeed = rotateSpeed;
        }

        public void MoveTo(PointF endOffset2d, float moveSpeed)
        {
            targetOffset2d = endOffset2d;
            offsetChangeSpeed = moveSpeed;
        }
    }
}
