/*
 * Produces a value that runs from start up to end and then back toward start. It does this by
 * running two repeatable clocks one after the other and exposing the T of whichever one is active.
 */
namespace sample.Animation
{
    class AnimationClockBackAndForth : AnimationClock
    {
        RepeatableAnimationClock forthClock;
        RepeatableAnimationClock backClock;
        RepeatableAnimationClock activeClock;

        bool isForth;

        public AnimationClockBackAndForth(int start, int end)
        {
            this.forthClock = new RepeatableAnimationClock(start, end, 1); ;
            // The back leg begins one below end and runs down to start, with the same step of 1 as
            // the forth leg.
            this.backClock = new RepeatableAnimationClock(end - 1, start, 1);

            this.isForth = true;
            this.activeClock = forthClock;
        }

        public int T { get { return activeClock.T; } }

        public bool Done { get; protected set; }

        public bool Tick()
        {
            // When the forth clock finishes, the back clock takes over. Done becomes true only
            // when the back clock finishes, and it stays true until Reset.
            if (activeClock.Tick())
                if (isForth) {
                    isForth = false;
                    activeClock = backClock;
                } else {
                    Done = true;
                }

            return Done;
        }

        /// <summary>
        /// Both clocks are reset, not just the active one, so the next pass starts each leg from
        /// its beginning.
        /// </summary>
        public void Reset()
        {
            Done = false;
            forthClock.Reset();
            backClock.Reset();
            activeClock = forthClock;
            isForth = true;
        }
    }
}
