/*
 * Moves depth linearly in the same way: start 0, end 10 and time 20 give an OffsetZ of 5 when t is
 * 10.
 */
namespace sample.Animation
{
    class ZUniformMotion : DefaultAnimation, IAnimation, IAnimationOutput
    {
        float start;
        float factor;

        public ZUniformMotion(float start, float end, int time)
        {
            this.start = start;
            this.factor = (end - start) / time;
            this.Length = time;
        }

        override public float OffsetZ
        {
            get { return this.start + this.factor * t; }
        }
    }
}
