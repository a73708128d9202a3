/*
 * Holds collision rectangles, each paired with an offset from a base point, and moves them as a
 * group. Update rotates every offset by the base angle and centres its rectangle there.
 * IsCollisioned reports a hit as soon as any rectangle touches the target; an empty group never
 * hits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Diagnostics;

namespace sample
{
    class CollisionGroup
    {
        public CollisionGroup(IEnumerable<colRectangle> cols, IEnumerable<PointF> offsets)
        {
            // Zip pairs rectangles with offsets up to the shorter of the two sequences, so any
            // extra rectangles or offsets are dropped.
            collisions = new List<Tuple<colRectangle, PointF>>(
                cols.Zip(offsets, (c, p) => new Tuple<colRectangle, PointF>(c, p)));
        }

        /// <summary>
        /// The cast selects the IEnumerable constructor; without it, the call would resolve back to
        /// this same constructor.
        /// </summary>
        public CollisionGroup(IEnumerable<colRectangle> cols, params PointF[] offsets)
            : this(cols, (IEnumerable<PointF>)offsets) { }

        public CollisionGroup()
        {
            collisions = new List<Tuple<colRectangle, PointF>>();
        }

        List<Tuple<colRectangle, PointF>> collisions;

        public void AddCollision(float offsetX, float offsetY, float width, float height)
        {
            var offset = new PointF(offsetX, offsetY);
            // The rectangle starts at the origin; its real position comes only from the next
            // Update.
            var rect = new colRectangle(new RectangleF(0f, 0f, width, height));
            collisions.Add(new Tuple<colRectangle, PointF>(rect, offset));
        }

        public void Update(float baseX, float baseY, Angle baseAngle)
        {
            collisions.ForEach(c =>
            {
                var collision = c.Item1;
                var offset = c.Item2;

                // This is a 2D rotation of the offset followed by a shift to the base; at angle 0
                // the centre is simply the base plus the offset.
                collision.CenterX = baseX + offset.X * Functions.Cos(baseAngle.Value) + offset.Y * -Functions.Sin(baseAngle.Value);
                collision.CenterY = baseY + offset.X * Functions.Sin(baseAngle.Value) + offset.Y * Functions.Cos(baseAngle.Value);

            } );
        }

        public bool IsCollisioned(Collision target)
        {
            foreach (var c in collisions)
            {
                if(c.Item1.isCollisioned(target))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method are removed from builds without
        /// DEBUG defined.
        /// </summary>
        [Conditional("DEBUG")]
        public void DrawCollisionArea()
        {
            collisions.ForEach(t =>
            {
                Sprite.DrawRect(t.Item1.Rect, Color.White);
            });
        }
    }
}
