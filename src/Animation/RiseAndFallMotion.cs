/*
 * Moves altitude linearly from start toward end over time frames, keeping every other neutral
 * default.
 */
using Tao.OpenGl;

namespace sample.Animation
{
    class RiseAndFallMotion : DefaultAnimation, IAnimation, IAnimationOutput
    {
        float start;
        float factor;

        public RiseAndFallMotion(float start, float end, int time)
        {
            this.start = start;
            // Per-frame slope: start 0, end 10, time 20 gives 0.5, so t = 20 yields 10.
            this.factor = (end - start) / time;
            base.Length = time;
        }

        public override float OffsetAltitude
        {
            get
            {
                return start + factor * t;
            }
        }
    }
}
