/*
 * Hit shapes for the game's collision checks. power carries the damage a shape deals, which
 * MidEnemyB subtracts from armor. Only colRectangle implements an overlap test, and only against
 * another colRectangle; any other pairing reports no collision.
 */
using Sys = System.Drawing;

namespace sample
{
    abstract class Collision
    {
        public float power;

        abstract public bool isCollisioned(Collision t);
    }

    class colRectangle : Collision
    {
        Sys.RectangleF rect;

        public Sys.RectangleF Rect
        {
            get { return this.rect; }
        }

        /// <summary>
        /// Setting the centre moves the rectangle and keeps its size.
        /// </summary>
        public float CenterX
        {
            get { return this.rect.X + this.rect.Width / 2; }
            set { this.rect.X = value - this.rect.Width / 2; }
        }

        public float CenterY
        {
            get { return this.rect.Y + this.rect.Height / 2; }
            set { this.rect.Y = value - this.rect.Height / 2; }
        }

        public colRectangle(Sys.RectangleF rect, float power)
        {
            this.rect = rect;
            this.power = power;
        }

        public colRectangle(Sys.RectangleF rect) : this(rect, 0) { }

        /// <summary>
        /// Axis-aligned overlap: on each axis, the span from the outer edge of one box to the far
        /// edge of the other must be shorter than the two sizes added together. For example, this
        /// box at (0,0,10,10) and the other at (8,8,10,10) take the lower-right branch, and 18 &lt;
        /// 20 holds on both axes, so they overlap. Moving the other box to x = 10 gives 20 &lt; 20,
        /// which is false, so edges that only touch do not count.
        /// </summary>
        public override bool isCollisioned(Collision t)
        {
            if (t is colRectangle)
            {
                var rt = ((colRectangle)t).rect;
                if (rt.Right > rect.Right)
                {
                    if (rt.Bottom > rect.Bottom) //右下
                        return (rt.Right - rect.Left < rt.Width + rect.Width)
                            && (rt.Bottom - rect.Top < rt.Height + rect.Height);
                    else //右上
                        return (rt.Right - rect.Left < rt.Width + rect.Width)
                            && (rect.Bottom - rt.Top < rt.Height + rect.Height);
                }
                else
                {
                    if (rt.Bottom > rect.Bottom) //左下
                        return (rect.Right - rt.Left < rt.Width + rect.Width)
                            && (rt.Bottom - rect.Top < rt.Height + rect.Height);
                    else //左上
                        return (rect.Right - rt.Left < rt.Width + rect.Width)
                            && (rect.Bottom - rt.Top < rt.Height + rect.Height);
                }
            }
            return false;
        }
    }

    class colLine : Collision
    {
        public System.Drawing.Point p1, p2;

        public colLine(Sys.Point p1, Sys.Point p2)
        {
            this.p1 = p1;
            this.p2 = p2;
        }

        public override bool isCollisioned(Collision t)
        {
            return false;
        }
    }

    class colCircle : Collision
    {
        public Sys.Point center;
        public int radius;

        public colCircle(Sys.Point center, int radius)
        {
            this.center = center;
            this.radius = radius;
        }

        public override bool isCollisioned(Collision t)
        {
            return false;
        }
    }
}
