/*
 * A pooled rock particle. Instances come from a fixed-size factory. New initializes one with an
 * inertial frame, mass, size and a visual strategy child, and Destroy returns it to the factory.
 * Collisions react only to other rocks, bouncing when their centres are closer than the sum of
 * their sizes.
 */
namespace Gravity
{
    using System.Collections.Generic;
    using Framework.Widgets;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;

    class RockParticle : ParticleBase, IFactoryItem
    {
        static Factory<RockParticle> Factory = new Factory<RockParticle>(
            MemoryPoolSizes.RockParticle, 
            () => new RockParticle());

        private int pooldex;
        public int Pooldex
        {
            get { return this.pooldex; }
            set { this.pooldex = value; }
        }

        private RockParticle()
        {
            mChildren = new List<Framework.Widgets.Object>();
        }

        public static RockParticle New(InertialFrame frame, float mass, float size, ParticleTypeVisual visual)
        {
            // The private constructor runs only inside the factory's creation delegate. Every New
            // call therefore re-runs both init methods on whatever instance the factory hands out.
            RockParticle rv = RockParticle.Factory.Create();
            rv.ObjectInit();
            rv.ParticleBaseInit(frame, mass, size);
            // The rock draws nothing itself (_Draw is empty). Its appearance comes from the visual
            // strategy added as a child.
            rv.SetFlag(ObjectFlags.NoInternalDraw);
            rv.visual = ParticleVisualStrategy.New(visual);
            rv.AddObject(rv.visual);
            return rv;
        }

        public override void Collide(IParticle other, float dt)
        {
            if (other is RockParticle)
            {
                float dist = (this.Position - other.Position).Length();
                // For example, rocks of size 2 and 3 bounce when their centres are less than 5
                // apart.
                if (dist < (this.size + other.Size))
                {
                    ParticleBase.BounceCollide(Tweak.RockElasticityCoefficient, this, ((RockParticle)other));
                }
            }
        }

        protected override void _Draw(GraphicsDevice device)
        {
        }

        public override void Destroy()
        {
            // The base Destroy runs before the instance goes back to the factory.
            base.Destroy();
            RockParticle.Factory.Return(this);
        }
    }
}
