/*
 * Moves a point along a spline, with its speed shaped by the given AccelMoverParameter. A
 * LinearSmoothMover runs along the X axis from 0 to the spline length, and each Update samples the
 * spline at that distance. The previous sample is kept so Direction reflects the last step, and
 * AllMoveDone turns true when the speed mover finishes.
 */
using SdlDotNet.Graphics;
using System.Drawing;
using System.Diagnostics;

namespace sample.MoveUtility
{
    class RoundedNonuniformSplineMover : MoveHelper
    {
        public PointF Location { get; private set; }
        public Angle Direction
        {
            get
            {
                return new Angle(Functions.Atan(Location.Y - prevLocation.Y, Location.X - prevLocation.X));
            }
        }
        public bool AllMoveDone { get { return speedController.Done; } }

        private AccelMoverParameter accelParameter;
        private RoundedNonuniformSpline spline;
        private float w;
        private PointF prevLocation;
        private LinearSmoothMover speedController;

        public RoundedNonuniformSplineMover(AccelMoverParameter moveParameter, RoundedNonuniformSpline spline)
        {
            this.accelParameter = moveParameter;
            this.spline = spline;

            Location = prevLocation = spline.GetPoint(0);
            speedController = new LinearSmoothMover(moveParameter, Location);
            // Only X matters: it becomes the parameter passed to spline.GetPoint.
            speedController.BeginMoveTo(new PointF(0, 0), new PointF(spline.Length, 0));
        }

        public void Update()
        {
            speedController.Move();
            w = speedController.Location.X;
            prevLocation = Location;
            Location = spline.GetPoint(w);
        }

        /// <summary>
        /// Calls are dropped unless DEBUG is defined.
        /// </summary>
        [Conditional("DEBUG")]
        public void DrawCurve()
        {
            const int samples = 15;

            for (int i = 0; i < samples; ++i)
            {
                // For i = 0..14 the segments span i/16 to (i+1)/16 of the length.
                var p1 = spline.GetPoint(i / (samples + 1.0f) * spline.Length);
                var p2 = spline.GetPoint((i + 1) / (samples + 1.0f) * spline.Length);

                Sprite.DrawLine(p1, p2, Color.Aqua);
            }
        }
    }
}
