/*
 * Fold-out decoration for a boss body. The constructor builds a port and a starboard pair, each a
 * wing plus an extension piece, and mirrors the starboard side by negating the Y offsets and the
 * unfold angle. Update must receive the body's pose every frame: each wing follows the body and
 * its extension follows the wing. Unfold starts the animation tracks of all four pieces, and Hit
 * and Destroy are forwarded to every part.
 */
using System;
using System.Drawing;

namespace sample.BossE.Appearance
{
    using MotionSubPart = global::sample.MotionSubPart;
    using RevolveAnimation = Animation.RevolveAnimation;
    using AnimationSet = Animation.AnimationSet;
    using AnimationTrack = Animation.AnimationTrack;
    using FadeAnimation = Animation.FadeAnimation;
    using UniformMotion = Animation.UniformMotion;

    class FoldedWings
    {
        Tuple<MotionSubPart, MotionSubPart>[] wings;
        /// <summary>
        /// MakeWing and MakeExtensions read this, so the constructor assigns it before building the
        /// parts.
        /// </summary>
        readonly int unfoldTime;

        public FoldedWings(int unfoldTime, float unfoldAngle, PointF offsetFromBase, PointF extensionsMotionOffset,
            int portWingPattern, int starboardWingPattern, int portExtensionPattern, int starboardExtensionPattern, float offsetZ)
        {
            this.unfoldTime = unfoldTime;
            wings = new[] {
                Tuple.Create(
                    MakeWing(offsetFromBase, offsetZ + 1f, portWingPattern, new Angle(-unfoldAngle), true),
                    MakeExtensions(offsetZ, portExtensionPattern, new SizeF(extensionsMotionOffset.X, extensionsMotionOffset.Y), new Angle(-unfoldAngle), true)),
                Tuple.Create(
                    MakeWing(new PointF(offsetFromBase.X, -offsetFromBase.Y), offsetZ + 1f, starboardWingPattern, new Angle(unfoldAngle), false),
                    MakeExtensions(offsetZ, starboardExtensionPattern, new SizeF(extensionsMotionOffset.X, -extensionsMotionOffset.Y), new Angle(unfoldAngle), false))
            };
        }

        public void Update(PointF baseLocation, Angle baseAngle, float baseZ)
        {
            foreach (var wing in wings)
            {
                wing.Item1.Update(baseLocation, baseAngle, baseZ);
                // This runs after the wing's own update, so the extension is placed from the
                // wing's pose for this frame, not the previous one.
                wing.Item2.Update(wing.Item1.Location, wing.Item1.Angle, wing.Item1.Z);
            }
        }

        public void Hit()
        {
            foreach (var wing in wings)
            {
                wing.Item1.Hit();
                wing.Item2.Hit();
            }
        }

        public void Unfold()
        {
            foreach (var wing in wings)
            {
                wing.Item1.BeginMotion();
                wing.Item2.BeginMotion();
            }
        }

        public void Destroy()
        {
            foreach (var wing in wings)
            {
                wing.Item1.Destroy();
                wing.Item2.Destroy();
            }
        }

        static readonly Angle initialOffsetAngle = new Angle(0);

        MotionSubPart MakeWing(PointF offset, float offsetZ, int patternNumber, Angle endAngle, bool clockwise)
        {
            var track = new AnimationTrack();
            // The wing turns from 0 to endAngle over unfoldTime, and a FadeAnimation is then
            // queued on the same track.
            track.AddOnceAnimation(new RevolveAnimation(new Angle(0), endAngle, unfoldTime, clockwise));
            track.AddOnceAnimation(new FadeAnimation(1, 0, 1));
            return new MotionSubPart(offset, initialOffsetAngle, offsetZ, Sprite.BossE, patternNumber, 1, new AnimationSet(track));
        }

        MotionSubPart MakeExtensions(float offsetZ, int patternNumber, SizeF motionOffset, Angle endAngle, bool clockwise)
        {
            var track = new AnimationTrack();
            // The extension slides from no offset to motionOffset over unfoldTime instead of
            // rotating. On the port side it ends displaced by (X, Y) and on the starboard side by
            // (X, -Y).
            track.AddOnceAnimation(new UniformMotion(new SizeF(0, 0), motionOffset, unfoldTime));
            track.AddOnceAnimation(new FadeAnimation(1, 0, 1));
            return new MotionSubPart(new PointF(), initialOffsetAngle, -1, Sprite.BossE, patternNumber, 1, new AnimationSet(track));
        }
    }
}
