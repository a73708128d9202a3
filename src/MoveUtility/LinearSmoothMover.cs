/*
 * Moves a point in a straight line toward a destination, accelerating up to a maximum speed and
 * braking so that it stops on the target. A BeginMoveTo call during a trip does not jump: it sets
 * cancel, Move brakes the current trip to a halt and then turns toward the stored next
 * destination. Parameter changes go into nextParameter and take effect only when a trip starts or
 * a queued trip begins.
 */
using System.Drawing;

namespace sample.MoveUtility {
    class LinearSmoothMover : AccelMover {
        AccelMoverParameter currentParameter;
        AccelMoverParameter nextParameter;
        bool cancel;
        PointF nextDestination;
        bool hasNext;

        public LinearSmoothMover(float maxspeed, float accel, float brake) {
            currentParameter = new AccelMoverParameter(maxspeed, accel, brake);
            nextParameter = currentParameter;
            this.Done = true;
        }

        public LinearSmoothMover(AccelMoverParameter parameter, PointF initialLocation) :
                this(parameter.MaxSpeed, parameter.Acc, parameter.Brake) {
            this.Location = initialLocation;
        }

        public override void BeginMoveTo(PointF start, PointF dest) {
            // Only an idle mover uses start; a moving one ignores it and continues from wherever
            // braking ends.
            if (this.Done) {
                currentParameter = nextParameter;
                cancel = false;
                
                this.Location = start;
                this.destination = dest;
                this.direction = this.GetAngle();

                this.Done = false;
            } else {
                this.nextDestination = dest;
                cancel = true;
                hasNext = true;
            }
        }

        public void Cancel() {
            cancel = true;
            hasNext = false;
        }

        public override void BeginMoveToWithNewParameter(AccelMoverParameter newParameter, PointF start, PointF dest) {
            nextParameter = newParameter;

            this.BeginMoveTo(start, dest);
        }

        public override void SetParameter(AccelMoverParameter newParameter) {
            nextParameter = newParameter;
        }

        public void Move(ref float objectX, ref float objectY) {
            this.Move();
            objectX = this.Location.X;
            objectY = this.Location.Y;
        }

        public override void Move() {
            if (!this.Done) {
                if (!cancel) {
                    this.direction = this.GetAngle();

                    float dist = Functions.Dist(this.Location.X - destination.X, this.Location.Y - destination.Y);
                    // Speed rises only if, after accelerating, one more step plus the braking
                    // distance still fits in the remaining distance. It falls once that distance
                    // no longer exceeds braking distance plus one step; otherwise the mover
                    // cruises.
                    if (speed < currentParameter.MaxSpeed &&
                            this.GetBrakingDistance(speed + currentParameter.Acc) + speed + currentParameter.Acc <= dist) {
                        // if not reach at maximum speed and not arrive phase
                        speed += currentParameter.Acc;
                    } else if (!(this.GetBrakingDistance(speed) + speed < dist)) {
                        // brake when close enough to the destination
                        speed -= currentParameter.Brake;
                    }
                    Location = new PointF(
                        Location.X + Functions.Cos(direction.Value) * speed,
                        Location.Y + Functions.Sin(direction.Value) * speed);

                    // dist was measured before this step, so the snap happens on the step after
                    // the mover comes within 1 unit of the destination.
                    if (dist < 1) {
                        Location = destination;
                        speed = 0;

                        this.Done = true;
                    }
                } else {
                    speed -= currentParameter.Brake;
                    // Speed going negative means the stop is complete; a queued destination
                    // restarts from rest without setting Done, otherwise the trip ends.
                    if (speed < 0) {
                        this.speed = 0;
                        cancel = false;
                        if (hasNext) {
                            destination = nextDestination;
                            currentParameter = nextParameter;
                            this.direction = this.GetAngle();
                        } else {
                            this.Done = true;
                        }
                    } else {
                        Location = new PointF(
                            Location.X + Functions.Cos(direction.Value) * speed,
                            Location.Y + Functions.Sin(direction.Value) * speed);
                    }
                }
            }
        }

        private void Init() {
            speed = 0;
            this.Done = true;
            cancel = false;
        }

        private float GetBrakingDistance(float s) {
            // Distance covered while braking from s in steps of Brake: b * t * (t + 1) / 2 with t
            // = (s - b) / b. For Brake 1 and s 4, t is 3 and d is 6, which is 3 + 2 + 1.
            float t = (s - currentParameter.Brake) / currentParameter.Brake;
            float d = t * (currentParameter.Brake + t * currentParameter.Brake) / 2;
            return (s > 0) ? d : 0;
        }

        private Angle GetAngle() {
            return new Angle(Functions.Atan(destination.Y - Location.Y, destination.X - Location.X));
        }
    }
}
