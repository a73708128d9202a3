/*
 * Supplies a neutral animation whose outputs change nothing: zero location and angle offsets, zero
 * Z and altitude, alpha factor 1 and white color. Update only stores the frame counter t.
 * Subclasses read t when they override one of the virtual outputs, as RiseAndFallMotion does for
 * altitude.
 */
using System.Drawing;

namespace sample.Animation
{
    class DefaultAnimation : IAnimation, IAnimationOutput {
        protected static readonly SizeF defaultOffsetLocation = new SizeF(0, 0);
        protected static readonly Angle defaultOffsetAngle = new Angle(0);

        protected int t;

        /// <summary>
        /// Subclasses set this in their constructor. It stays 0 if they don't.
        /// </summary>
        public virtual int Length { get; protected set; }
        public virtual SizeF OffsetLocation
        {
            get
            {
                return defaultOffsetLocation;
            }
        }
        public virtual Angle OffsetAngle
        {
            get
            {
                return defaultOffsetAngle;
            }
        }
        public virtual float OffsetZ
        {
            get
            {
                return 0f;
            }
        }
        public virtual float OffsetAltitude
        {
            get
            {
                return 0f;
            }
        }
        public virtual float FactorAlpha
        {
            get
            {
                return 1f;
            }
        }
        public virtual Color OffsetColor
        {
            get
            {
                return Color.White;
            }
        }

        public virtual void Update(int t)
        {
            this.t = t;
        }
    }


}
