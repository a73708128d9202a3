/*
 * Pairs an animation with a clock in one value whose two properties are set only by its
 * constructor.
 */
namespace sample.Animation
{
    struct AnimationAndClock
    {
        public IAnimation Animation { get; private set; }
        public AnimationClock Clock { get; private set; }


        public AnimationAndClock(IAnimation animation, AnimationClock clock)
            : this()
        {
            Animation = animation;
            Clock = clock;
        }
    }
}
