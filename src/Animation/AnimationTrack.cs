/*
 * Plays a list of animations one after another, each paired with its own clock; the Add methods
 * only append entries, and playback starts lazily on the first Update or AnimationOutput read,
 * which opens an enumerator over the list. Each Update ticks the current clock. When Tick returns
 * true it moves to the next entry, then feeds the clock's T to the current animation. After the
 * last entry, Done is set and Update does nothing until Reset drops the enumerator, so the next
 * access starts again from the first entry. Entries must be added before playback starts, because
 * a List enumerator throws on MoveNext once the list has changed.
 */
using System.Collections.Generic;
using System.Drawing;

namespace sample.Animation
{
    class AnimationTrack
    {
        List<AnimationAndClock> track;
        AnimationAndClock current;
        IEnumerator<AnimationAndClock> ite;

        public bool Done { get; private set; }

        public IAnimationOutput AnimationOutput
        { get { EnumeratorCheck(); return this.current.Animation; } }

        public AnimationTrack()
        {
            track = new List<AnimationAndClock>();
        }

        public void AddOnceAnimation(IAnimation animation)
        {
            track.Add(new AnimationAndClock(animation, new RepeatableAnimationClock(0, animation.Length, 1)));
        }

        public void AddLoopAnimation(IAnimation animation, int loop)
        {
            track.Add(new AnimationAndClock(animation, new RepeatableAnimationClock(0, animation.Length, loop)));
        }

        public void AddBackAndForthAnimation(IAnimation animation, int loop)
        {
            track.Add(new AnimationAndClock(animation, new AnimationClockBackAndForth(0, animation.Length)));
        }

        /// <summary>
        /// A wait holds still by reporting the outputs of the entry added just before it, or a
        /// DefaultAnimation if the track is empty.
        /// </summary>
        public void AddWait(int wait)
        {
            IAnimationOutput prev;
            if (track.Count > 0)
            {
                prev = track[track.Count - 1].Animation;
            }
            else
            {
                prev = new DefaultAnimation();
            }

            track.Add(new AnimationAndClock(new Wait(wait, prev), new RepeatableAnimationClock(0, wait, 1)));
        }

        /// <summary>
        /// Update does nothing, so every property returns whatever the wrapped animation last
        /// computed.
        /// </summary>
        private class Wait : IAnimation, IAnimationOutput
        {
            IAnimationOutput output;
            public Wait(int wait, IAnimationOutput prevAnimationOutput)
            {
                this.Length = wait;
                this.output = prevAnimationOutput;
            }

            public void Update(int t) { }

            public int Length { get; private set; }


            public SizeF OffsetLocation
            {
                get { return this.output.OffsetLocation; }
            }

            public Angle OffsetAngle
            {
                get { return this.output.OffsetAngle; }
            }

            public float OffsetZ
            {
                get { return this.output.OffsetZ; }
            }

            public float OffsetAltitude
            {
                get { return this.output.OffsetAltitude; }
            }

            public float FactorAlpha
            {
                get { return this.output.FactorAlpha; }
            }

            public Color OffsetColor
            {
                get { return this.output.OffsetColor; }
            }
        }

        public void Update()
        {
            if (Done) { return; }

            EnumeratorCheck();

            // The clock is ticked before the animation is updated, so a finished entry hands over
            // in the same frame.
            if (current.Clock.Tick())
            {
                if (!ite.MoveNext())
                {
                    Done = true;
                    return;
                }
                else
                {
                    this.current = ite.Current;
                    // The new entry's clock is reset and ticked once here, so the switching frame
                    // already counts as a step of the new entry.
                    this.current.Clock.Reset();
                    this.current.Clock.Tick();
                }
            }

            this.current.Animation.Update(current.Clock.T);
        }

        public void Reset()
        {
            this.Done = false;
            this.ite = null;
        }

        /// <summary>
        /// The first entry is reset but not ticked here; the first Update ticks it.
        /// </summary>
        private void EnumeratorCheck()
        {
            if (this.ite == null)
            {
                this.ite = track.GetEnumerator();
                ite.MoveNext();
                this.current = ite.Current;
                this.current.Clock.Reset();
            }
        }
    }
}
