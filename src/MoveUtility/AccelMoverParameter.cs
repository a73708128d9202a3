/*
 * Holds a maximum speed, an acceleration and a braking value, all set by the constructor and
 * read-only outside the struct.
 */
namespace sample.MoveUtility {
    struct AccelMoverParameter {
        public float MaxSpeed { get; private set; }
        public float Acc { get; private set; }
        public float Brake { get; private set; }
        public AccelMoverParameter(float maxSpeed, float acc, float brake):this() {
            MaxSpeed = maxSpeed;
            Acc = acc;
            Brake = brake;
        }
    }
}
