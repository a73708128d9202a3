/*
 * Steps the counter T by one unit on each Tick, from the start value toward the end value. Each
 * time T reaches the end, the clock starts the run again from the start until the loop count is
 * used up. After that it sets Done and Tick returns true. Reset puts the counter and the loop
 * count back to their first state.
 */
namespace sample.Animation {
    class RepeatableAnimationClock : AnimationClock {
        public int T { get; protected set; }
        public bool Done { get; protected set; }

        int tStart, tEnd, clock;
        readonly int loop;
        int loopCount;
        bool infinite;

        public RepeatableAnimationClock(int start, int end, int loop) {
            this.tStart = start;
            this.tEnd = end;
            // The stored count is the number of extra runs. For example, loop = 2 stores 1, so the
            // range plays twice. A loop of 0 or less stores a negative value, which makes the
            // clock repeat forever.
            this.loop = loop - 1;
            this.infinite = this.loop < 0;

            // The step is -1 whenever start is not below end, which covers counting down.
            clock = (tStart < tEnd) ? 1 : -1;

            Reset();
        }

        /// <summary>
        /// T only moves until it equals tEnd, so one run from 0 to 3 takes three Ticks. The Tick
        /// after that either starts over or finishes the clock. Once finished, every later call
        /// sets Done again and returns true until Reset is called.
        /// </summary>
        public bool Tick() {
            if (T != tEnd) {
                T += this.clock;
                return false;
            } else if (infinite || loopCount < loop) {
                loopCount++;
                T = tStart;
                return false;
            } else {
                Done = true;
                return true;
            }
        }

        public void Reset() {
            loopCount = 0;
            Done = false;
            T = tStart;
        }
    }
}
