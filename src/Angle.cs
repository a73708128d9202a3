/*
 * A float angle in degrees, kept in the range 0 up to 360 by normalizing in the constructor, so
 * values built with + and - wrap as well. RotateTo moves one step toward a target the short way
 * round, using the signed difference from AngleDiff.
 */
using System;
namespace sample
{
    struct Angle
    {
        public const int degrees = 360;
        readonly float _angle;
        public Angle(float angle)
            : this()
        {
            _angle = Normalize(angle);
        }
        public float Value
        {
            get
            {
                return _angle;
            }
        }
        /// <summary>
        /// Values at or above 360 keep the remainder, and negatives add whole turns. For example,
        /// with -30, Floor(-30/360) is -1, so the result is -30 + 360 = 330.
        /// </summary>
        float Normalize(float angle)
        {

            if (angle >= degrees)
            {
                angle = angle % degrees;
            }
            else if (angle < 0)
            {
                angle -= degrees * (int)Math.Floor(angle / degrees);
            }
            return angle;
        }
        public static Angle operator +(Angle angle1, Angle angle2)
        {
            return new Angle(angle1.Value + angle2.Value);
        }
        public static Angle operator -(Angle angle1, Angle angle2)
        {
            return new Angle(angle1.Value - angle2.Value);
        }
        public Angle RotateTo(Angle target, float step)
        {
            // diff is this minus target, folded into (-180, 180], and a positive value means turn
            // down. For example, with this at 10 and target at 350, (10-350)%360 = -340, plus 360
            // gives 20, so with step 5 the result is 5, passing through 0.
            float diff = AngleDiff(target, this);
            if (diff > 0)
            {
                if (diff > step)
                {
                    return new Angle(Value - step);
                }
                else
                {
                    return target;
                }
            }
            else
            {
                if (diff < -step)
                {
                    return new Angle(Value + step);
                }
                else
                {
                    return target;
                }
            }
        }
        static float AngleDiff(Angle from, Angle to)
        {
            float d = (to.Value - from.Value) % degrees;
            if (d <= -degrees / 2)
            {
                d += degrees;
            }
            else if (d > degrees / 2)
            {
                d -= degrees;
            }
            return d;
        }
        public override String ToString()
        {
            return Value.ToString();
        }
    }
}
