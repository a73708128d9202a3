/*
 * Moves an alpha value in a straight line from start toward end over time frames. FactorAlpha
 * returns start + factor * t, so it reaches end when t equals time.
 */
namespace sample.Animation {
    class FadeAnimation : DefaultAnimation, IAnimation, IAnimationOutput {
        float start;
        float factor;

        public FadeAnimation(float start, float end, int time) {
            this.start = start;
            this.factor = (end - start) / time;
            this.Length = time;
        }

        public override float FactorAlpha {
            get { return start + factor * t; }
        }
    }
}
