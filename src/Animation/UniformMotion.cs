/*
 * Moves an offset in a straight line from start to end over time frames, using factor as the step
 * per frame; with start (0,-5), end (23,-5) and time 120, the inherited t of 60 gives (11.5,-5).
 */
using System.Drawing;

namespace sample.Animation
{
    class UniformMotion : DefaultAnimation, IAnimation, IAnimationOutput
    {
        SizeF start;
        SizeF factor;

        public UniformMotion(SizeF start, SizeF end, int time)
        {
            this.start = start;
            this.factor = new SizeF((end.Width - start.Width) / time, (end.Height - start.Height) / time);
            this.Length = time;
        }

        override public SizeF OffsetLocation
        {
            get { return this.start + new SizeF(factor.Width * t, factor.Height * t); }
        }
    }
}
