/*
 * Emits a smoke puff every sixth Update call at the owner's point plus the offset rotated by the
 * owner's angle, drawn 3 above baseZ; the three-argument Update uses an altitude of 100.
 */
using System.Drawing;

namespace sample {
	class SmokeGenerator  {
		public float BaseScale { get; set; }
		const int smokeInterval = 6;
		int counter = 0;
		PointF offset;

		public SmokeGenerator(PointF offset, float baseScale) {
			this.offset = offset;
			this.BaseScale = baseScale;
		}

		public void Update(PointF basePoint, Angle baseAngle, float baseZ, float altitude) {
			++counter;
			if (counter == smokeInterval) {
				PointF pt = Functions.Rotate(offset, baseAngle);
				SmokeEffect1 se = new SmokeEffect1(
					basePoint.X + pt.X, basePoint.Y + pt.Y,	baseZ + 3,
					BaseScale,  1.005f);
				se.Altitude = altitude;
				counter = 0;
			}
		}

		public void Update(PointF basePoint, Angle baseAngle, float baseZ) {
			Update(basePoint, baseAngle, baseZ, 100.0f);
		}
	}
}
