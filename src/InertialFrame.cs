using Microsoft.Xna.Framework;

namespace Gravity {
    /// <summary>
    /// A position and a velocity, which can be added
    /// </summary>
    public struct InertialFrame {
        public Vector2 Position, Velocity;
        /// <summary>
        /// An inertial frame with the specified position and velocity
        /// </summary>
        /// <param name="position">Position</param>
        /// <param name="velocity">Velocity</param>
        public InertialFrame(Vector2 position, Vector2 velocity) { Position = position; Velocity = velocity; }
        public static InertialFrame operator+(InertialFrame one, InertialFrame other) {
            return new InertialFrame(one.Position + other.Position, one.Velocity + other.Velocity);
        }
        public void Accelerate(float dt, Vector2 a) {
            // Uses the old velocity, so it must run before Velocity changes: v = (1,0), a = (2,0),
            // dt = 1 moves by (2,0), then v = (3,0).
            Position += dt * (Velocity + dt / 2.0f * a);
            Velocity += dt * a;
        }
    }
}
