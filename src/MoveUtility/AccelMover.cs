/*
 * Defines the contract for movers that carry a Location toward a destination: BeginMoveTo starts a
 * trip, Move advances it one step per call, and Done reports when it has finished.
 */
using System.Drawing;

namespace sample.MoveUtility {
    abstract class AccelMover {
        public Angle Direction { get { return direction; } }
        public virtual bool Done { get; protected set; }
        public PointF Location { get; protected set; }

        protected float speed;
        protected PointF destination;
        protected Angle direction;

        public abstract void BeginMoveTo(PointF start, PointF dest);
        public abstract void BeginMoveToWithNewParameter(AccelMoverParameter newParameter, PointF start, PointF dest);
        public abstract void SetParameter(AccelMoverParameter newParameter);
        public abstract void Move();
    }
}
