/*
 * Turns an angle from start to end over time frames in the chosen direction, and OffsetAngle
 * reports start plus factor times elapsed t.
 */
namespace sample.Animation {
	class RevolveAnimation:DefaultAnimation,IAnimation,IAnimationOutput {
		Angle start;
		float factor;
		public override Angle OffsetAngle {
			get { return this.start + new Angle(factor * t); }
		}
		public RevolveAnimation(Angle start, Angle end, int time, bool clockwise) {
			this.start = start;
			var diff = Functions.AngleDiff(start.Value, end.Value);
			float revolveAngle;
			// Non-clockwise means increasing angle. A diff of 90 turning clockwise gives 90 − 360
			// = −270, and a diff of −90 turning counterclockwise gives 360 − 90 = 270.
			if (diff >= 0 && !clockwise || diff < 0 && clockwise) revolveAngle = diff;
			else if (diff >= 0 && clockwise) revolveAngle = diff - 360;
			else revolveAngle =  360.0f + diff;
			factor = revolveAngle / time;
			this.Length = time;
		}
	}
}
