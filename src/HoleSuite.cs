/*
 * Defines a suite whose mass is π times the density estimate and which instantiates exactly one
 * MockParticle. MockParticle keeps only a scale, a position and a velocity. Its simulation hooks
 * do nothing, and Transport is the only thing that changes it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
namespace Gravity {
    class HoleSuite : Suite {
        /// <summary>
        /// Mass is π·density, the mass of a unit disc at that density. Example: a density of 2
        /// gives about 6.28.
        /// </summary>
        public HoleSuite(float densityEstimate) { mass = (float)System.Math.PI * densityEstimate; }
        public override float Mass { get { return mass; } }
        public override IEnumerable<IParticle> Instantiate() {
            yield return new MockParticle();
        }
        float mass;
    }
    /// <summary>
    /// A particle that only has a size, a position, and a velocity. It doesn't interact with gravity or anything, and should be removed quickly.
    /// </summary>
    class MockParticle : IParticle {
        float scale;
        Vector2 position;
        Vector2 velocity;
        /// <summary>
        /// Mass is the square of the scale. Example: a unit mock particle transported with scale
        /// 0.5 reports mass 0.25.
        /// </summary>
        public float Mass { get { return scale * scale; } }
        public float Size { get { return scale; } }
        public Vector2 Position { get { return position; } }
        public Vector2 Velocity { get { return velocity; } }
        public MockParticle() {
            scale = 1.0f;
            position = Vector2.Zero;
            velocity = Vector2.Zero;
        }
        public void ApplyField(GField f) { }
        public void Update(float dt) { }
        public void Draw(Framework.Graphics.IRender renderContext) { }
        public void Collide(IParticle other, float dt) { }
        /// <summary>
        /// Scale is multiplied by the transport's scale. Position and velocity have the transport's
        /// offsets added.
        /// </summary>
        public void Transport(Transportation t) {
            scale *= t.Scale;
            position += t.DPosition;
            velocity += t.DVelocity;
        }
        public void Destroy() { }
        /// <summary>
        /// FadeAway always throws, so callers must not try to fade a mock particle.
        /// </summary>
        public void FadeAway(float delay) { throw new System.NotSupportedException(); }
    }
}
