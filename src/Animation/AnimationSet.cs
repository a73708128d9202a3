/*
 * Combines several animation tracks into per-frame adjustments on a GameObjectAppearance. Once
 * Start has been called, each Update zeroes the appearance's extra offsets and sets alpha back to
 * 1. It then advances every track and folds that track's output in: offsets add up and alpha
 * factors multiply. Reset rewinds all tracks and stops animating until Start is called again.
 */
using System.Collections.Generic;
using System.Drawing;

namespace sample.Animation
{
    class AnimationSet
    {
        static readonly PointF zeroPoint = new PointF(0, 0);
        static readonly Angle zeroAngle = new Angle(0);
        List<AnimationTrack> tracks;
        bool isAnimating;

        public AnimationSet()
        {
            this.tracks = new List<AnimationTrack>();
        }

        /// <summary>
        /// The given tracks are copied into a new list, replacing the empty list made by this().
        /// </summary>
        public AnimationSet(IEnumerable<AnimationTrack> trackList)
            : this()
        {
            this.tracks = new List<AnimationTrack>(trackList);
        }

        public AnimationSet(AnimationTrack track)
            : this(new AnimationTrack[] { track })
        {
        }

        public void AddTrack(AnimationTrack track)
        {
            tracks.Add(track);
        }

        public void Update(GameObjectAppearance appearance)
        {
            // While not animating, the appearance keeps whatever offsets it last had.
            if (isAnimating) {
                // Clearing first is what stops offsets from piling up across frames, since each
                // track adds onto the current values.
                ResetAppearanceParameters(appearance);
                tracks.ForEach(t =>
                {
                    t.Update();
                    SetAppearanceParameters(appearance, t.AnimationOutput);
                });
            }
        }

        public void Reset()
        {
            tracks.ForEach(t => t.Reset());
            isAnimating = false;
        }

        public void Start()
        {
            isAnimating = true;
        }

        void ResetAppearanceParameters(GameObjectAppearance appearance)
        {
            appearance.ExtraPositionOffset = zeroPoint;
            appearance.ExtraAngleOffset = zeroAngle;
            appearance.ExtraZOffset = 0;
            appearance.AltitudeOffset = 0;
            appearance.AlphaFactor = 1;
        }

        void SetAppearanceParameters(GameObjectAppearance appearance, IAnimationOutput parameter)
        {
            appearance.ExtraPositionOffset += parameter.OffsetLocation;
            appearance.ExtraAngleOffset += parameter.OffsetAngle;
            appearance.ExtraZOffset += parameter.OffsetZ;
            appearance.AltitudeOffset += parameter.OffsetAltitude;
            // Alpha multiplies rather than adds, so two tracks at 0.5 give 0.25.
            appearance.AlphaFactor *= parameter.FactorAlpha;
        }
    }
}
