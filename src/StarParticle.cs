/*
 * Pooled star body: New takes an instance from a static Factory and reinitialises it, and Destroy
 * hands it back, so per-star state is reset in New. Collide swallows gas, rocks and other stars
 * that lie wholly inside, raising mass and a target radius that size eases toward in Update.
 * Update also reads the local field Jacobian, and while the star is near the camera and the field
 * is strong enough, it emits pairs of opposite SolarGasParticle flares. Each flare carries off
 * mass and shrinks the target radius.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Framework.Graphics;
using Framework.Structures;
using Framework.Widgets;

namespace Gravity
{
    class StarParticle : ParticleBase, IFactoryItem
    {
        /// <summary>
        /// The pool is sized by MemoryPoolSizes.StarParticle and fills through the private
        /// constructor.
        /// </summary>
        static private Factory<StarParticle> Factory =
            new Factory<StarParticle>(MemoryPoolSizes.StarParticle, ()=>new StarParticle());

        private const float GrowthPropPerSecond = 0.99f;

        private int pooldex;
        /// <summary>
        /// Seconds accumulated toward the next flare pair, capped and spent in steps of the flare
        /// period.
        /// </summary>
        private float lastGas;
        /// <summary>
        /// Radius that size approaches over time; collisions raise it and flares shrink it.
        /// </summary>
        private float targetSize;
        public int Pooldex { get { return pooldex; } set { pooldex = value; } }
        /// <summary>
        /// Runs only when the pool creates an instance, so the children list outlives reuse.
        /// </summary>
        private StarParticle()
        {
            mChildren = new List<Framework.Widgets.Object>();
        }

        public static StarParticle New(InertialFrame frame, float mass, float size)
        {
            StarParticle s = Factory.Create();
            s.ObjectInit();
            s.ParticleBaseInit(frame, mass, size);
            s.SetFlag(ObjectFlags.NoInternalDraw);
            
            s.lastGas = 0.0f;
            s.visual = ParticleVisualStrategy.New(ParticleTypeVisuals.StarVisualStrategy);
            s.AddObject(s.visual);
            s.targetSize = size;
            return s;
        }

        /// <summary>
        /// Gas that is less dense than the star leaves the star's density unchanged: for a star of
        /// mass 100 with targetSize 10 and a gas of mass 1 and size 2, targetSize becomes
        /// sqrt(101), about 10.05. Denser gas adds its area instead, giving sqrt(104), about 10.2.
        /// </summary>
        public override void Collide(IParticle other, float dt)
        {
            float dist = (Position - other.Position).Length();
            if (other is SolarGasParticle && dist + other.Size < size)
            {
                float units = mass / (targetSize * targetSize);
                float otherUnits = other.Mass / (other.Size * other.Size);

                if (otherUnits < units)
                {
                    mass += other.Mass;
                    targetSize = (float)Math.Sqrt(mass / units);
                }
                else
                {
                    mass += other.Mass;
                    targetSize = (float)Math.Sqrt((targetSize*targetSize + other.Size*other.Size));
                }
                if(other is ParticleBase)
                    GameState.KnownUniverse.AddEffectParticle(((ParticleBase)other).CreateMimic(-1f/Tweak.CloudFadeOutTime));
                GameState.KnownUniverse.RemoveParticle(other);
            }
            // Rocks are removed with a fading mimic but add no mass.
            if (other is RockParticle && dist + other.Size < size)
            {
                if(other is ParticleBase)
                    GameState.KnownUniverse.AddEffectParticle(((ParticleBase)other).CreateMimic(-1f/Tweak.CloudFadeOutTime));
                GameState.KnownUniverse.RemoveParticle(other);
            }
            // Other stars add mass and area and are removed without a mimic.
            if (other is StarParticle && dist + other.Size < size)
            {
                mass += other.Mass;
                targetSize = (float)Math.Sqrt(targetSize * targetSize + other.Size * other.Size);
                GameState.KnownUniverse.RemoveParticle(other);
            }
        }

        protected override void _Draw(GraphicsDevice device)
        {
        }

        public override void Transport(Transportation t)
        {
            base.Transport(t);
            targetSize = t.TransportLength(targetSize);
        }

        public override void Destroy()
        {
            base.Destroy();
            Factory.Return(this);
        }

        public override void Update(float dt)
        {
            base.Update(dt);
            Matrix2 jacobian = lastField.DV;
            // Eases size toward targetSize so that 99% of the gap closes each second.
            float th = (float)(Math.Pow(0.01f, dt));
            size = th * size + (1f - th) * targetSize;
            lastGas += dt;

            // Ratio of star to camera radius, capped at 0.15; smaller ratios lengthen the flare
            // period.
            float BestRCO = Math.Min(targetSize / CosmosCamera.Radius, 0.15f);
            // eigv is the square root of the Jacobian's eigenvalue discriminant, metric the
            // absolute value of the larger eigenvalue, and gradient its eigenvector (lambda - A22,
            // A21) doubled. A negative discriminant gives NaN, the comparison below fails and no
            // flares come.
            float eigv = (float)Math.Sqrt(4 * jacobian.A12 * jacobian.A21 + (jacobian.A11 - jacobian.A22) * (jacobian.A11 - jacobian.A22));
            Vector2 gradient = new Vector2(jacobian.A11 + eigv - jacobian.A22, 2 * jacobian.A21);
            float metric = Math.Abs(0.5f * (jacobian.A11 + eigv + jacobian.A22));
            if (metric > 0.05f && (CosmosCamera.Position - Position).Length() < CosmosCamera.Radius + Size)
            {
                // Caps the accumulator so a long quiet spell releases a bounded burst.
                if (lastGas > Tweak.StarGasPeriodBase / BestRCO)
                    lastGas = Tweak.StarGasPeriodBase / BestRCO;
                float prop = Tweak.StarGasProportion;
                // Together with tk, a flare takes 1 - (1 - StarGasProportion)^(metric * stp) of
                // the mass.
                float backR = 1f - (float)Math.Pow(1 - prop, metric);
                float stp = Math.Max(Tweak.StarGasPeriodBase / metric, Tweak.StarMaxGasPeriod) / BestRCO;
                while (lastGas > stp)
                {
                    gradient.Normalize();
                    // A single random value fills both components, so the jitter runs along the
                    // diagonal; the normalize resets the scale each pass.
                    gradient += new Vector2(GameState.RandRange(-0.3f, 0.3f));
                    gradient *= (float)Math.Sqrt(Tweak.G * mass * Math.Log(Tweak.StarGasRadiusCoef));
                    float tk = 1.0f - (float)Math.Pow(1 - backR, stp);
                    SolarFlare(gradient, tk);
                    SolarFlare(-gradient, tk);
                    lastGas -= stp;
                }
            }
        }

        /// <summary>
        /// Spawns gas just outside the star with the flare's share of its mass and a radius of 2 *
        /// sqrt(p) * q * targetSize, with q between 0.25 and 0.75. The star then loses that mass
        /// and area share. The checks run after the gas is added and mass reduced.
        /// </summary>
        private void SolarFlare(Vector2 direction, float proportion)
        {
            Vector2 dir = direction;
            dir.Normalize();
            float SolarRingSize = (float)Math.Sqrt(proportion);
            GameState.KnownUniverse.AddParticle(SolarGasParticle.New(
                new InertialFrame(Position + 1.1f * size * dir, Velocity + direction),
                proportion * mass, 2f * SolarRingSize * GameState.QuadraticRandRange(0.25f,0.75f)* targetSize, 1f));

            mass *= (1 - proportion);
            targetSize *= (float) Math.Sqrt(1 - proportion);
            if (proportion < 0 || direction.LengthSquared() == 0f || float.IsNaN(mass) || float.IsNaN(size))
                throw new Exception();
        }
    }
}
