/*
 * Base for effect particles that drift in an inertial frame under a gravitational field.
 * Subclasses supply Draw and Destroy and call InitParticleLike before use.
 */
using Microsoft.Xna.Framework;

namespace Gravity
{
    public abstract class ParticleLike : IEffectParticle
    {
        protected InertialFrame frame;
        protected GField field;
        protected float size;

        public abstract void Draw(Framework.Graphics.IRender cx);
        public abstract void Destroy();

        public void InitParticleLike(InertialFrame frame, GField field, float size)
        {
            this.frame = frame;
            this.field = field;
            this.size = size;
        }

        /// <summary>
        /// Maps frame, field and size through the same transportation together.
        /// </summary>
        public virtual void Transport(Transportation t)
        {
            this.frame = t.TransportFrame(this.frame);

            this.field = t.TransportField(this.field);

            size = t.TransportLength(size);
        }
        
        public virtual void Update(float dt)
        {
            // Position is captured before accelerating so the field can be shifted by exactly this
            // step's displacement.
            Vector2 prevpos = this.frame.Position;
            this.frame.Accelerate(dt, this.field.V);

            // MUST be the last thing we do
            this.field = this.field.Translate(prevpos - this.frame.Position);
        }
    }
}
