/*
 * Defines simulated particles and the suites that build groups of them. ParticleStatistics reduces
 * a particle set to mass, centre of mass, mean velocity, enclosing radius and a mass-averaged
 * cross product. ParticleBase keeps frame, mass and size, sums the fields passed to ApplyField and
 * spends them once per Update; SolarGasParticle is a pooled, cooling gas puff built on it. Suites
 * report Mass up front and create particles only in Instantiate, and composite suites scale, place
 * and set their children moving through Transportation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Framework.Graphics;
using Framework.Widgets;

namespace Gravity
{
    public class ParticleStatistics
    {
        public readonly int Count;
        public readonly float TotalMass;
        public readonly Vector2 PositionMoment;
        public readonly Vector2 VelocityMoment;
        public readonly float Radius;
        public readonly float Omega;

        /// <summary>
        /// Enumerates particles three times, so the sequence must give the same particles on each
        /// pass, and total mass must be positive since the sums are divided by it.
        /// </summary>
        public ParticleStatistics(IEnumerable<IParticle> particles)
        {
            int count = 0;
            float totalMass = 0;
            Vector2 positionMoment = new Vector2();
            Vector2 velocityMoment = new Vector2();
            foreach (IParticle p in particles)
            {
                count++;
                totalMass += p.Mass;
                positionMoment += p.Mass * p.Position;
                velocityMoment += p.Mass * p.Velocity;
            }

            // Masses 1 and 3 at x = 0 and x = 4 put the centre of mass at x = 3.
            float mInv = 1 / totalMass;
            positionMoment *= mInv;
            velocityMoment *= mInv;
            float radius = 0;
            // Radius is the largest distance from the centre of mass plus that particle's Size.
            foreach (IParticle p in particles)
            {
                Vector2 q = p.Position - positionMoment;
                float dist = q.Length();
                float radiusTmp = dist + p.Size;// yay, could be smarter here. check only shell
                if (radiusTmp > radius) radius = radiusTmp;
            }

            float totalAngMoment = 0;
            // Sums mass times the z part of q × v, with q taken from the centre of mass and v the
            // particle's own velocity, then divides by total mass.
            foreach (IParticle p in particles)
            {
                Vector2 q = p.Position - positionMoment;
                totalAngMoment += p.Mass * (q.X * p.Velocity.Y - q.Y * p.Velocity.X);
            }
            totalAngMoment *= mInv;
            Count = count;
            TotalMass = totalMass;
            PositionMoment = positionMoment;
            VelocityMoment = velocityMoment;
            Radius = radius;
            Omega = totalAngMoment;
        }
    }

    public abstract class ParticleBase : Framework.Widgets.Object,IParticle
    {
        protected InertialFrame frame;
        protected ParticleVisualStrategy visual;
        protected float mass;
        protected float size;
        protected float visualSize;
        /// <summary>
        /// Fields applied since the last Update; lastField keeps the sum Update last spent.
        /// </summary>
        GField fieldAccum;
        protected GField lastField;

        public abstract void Collide(IParticle other, float dt);

        public Vector2 Position
        {
            set
            {
                // The setter throws; position changes only through the frame.
                throw new System.NotSupportedException();
            }
            get
            {
                return frame.Position;
            }
        }

        public Vector2 Velocity { get { return frame.Velocity; } }

        public float Mass { get { return mass; } }

        public float Size { get { return size; } }
        public float MaxSize { get { return size*visual.DrawMaxSize; } }

        public void ApplyField(GField f)
        {
            this.fieldAccum += f;
        }

        /// <summary>
        /// This gets ownership of the world matrix and visual object. Kills itself afterwards.
        /// </summary>
        public ParticleVisualStrategy ClaimVisual()
        {
            // Returns the visual and detaches it with RemoveObject, leaving this particle without
            // one.
            ParticleVisualStrategy vs = visual;
            RemoveObject(visual);
            visual = null;// Shouldn't be necessary
            return vs;
        }

        public virtual ParticleMimic CreateMimic(float alphavel)
        {
            // The mimic takes this frame, the last spent field and the visual, so the particle
            // loses its visual.
            return ParticleMimic.New(this.frame, lastField, this.size, ClaimVisual(), 1, alphavel);
        }

        public override void Update(float dt)
        {
            base.Update(dt);
            // a = 0.00005^dt makes visualSize approach Size at a rate independent of step size: dt
            // = 0.1 gives a ≈ 0.37, and ten such steps leave the same 0.005% of the gap as one
            // step of 1.
            float a = (float)Math.Pow(0.00005f, dt);
            this.visualSize = (1 - a) * this.Size + a * this.visualSize;
            // Spends the summed field, keeps it as lastField and clears the sum for the next
            // frame.
            frame.Accelerate(dt, fieldAccum.V);
            this.lastField = fieldAccum;
            this.fieldAccum = GField.Zero;
        }

        public virtual void Transport(Transportation t)
        {
            frame = t.TransportFrame(frame);
            mass = t.TransportMass(mass);
            size = t.TransportLength(size);
            visualSize = t.TransportLength(visualSize);
            // A field gathered before the transport is dropped, not applied in the new placement.
            fieldAccum = GField.Zero;
        }

        public override void Destroy()
        {
            base.Destroy();
            frame = new InertialFrame();
            fieldAccum = GField.Zero;
        }

        protected void ParticleBaseInit(InertialFrame frame, float mass, float size)
        {
            this.frame = frame;
            this.mass = mass;
            this.size = size;
            this.visualSize = size;
        }

        /// <summary>
        /// Acts only when both particles, in the centre-of-mass frame, move toward each other along
        /// n; each then loses (1 + elasticity) times its normal part. Equal masses at (1,0) and
        /// (-1,0), n = (1,0), elasticity 0.5: they leave at (-0.5,0) and (0.5,0).
        /// </summary>
        public static void BounceCollide(float elasticity, ParticleBase a, ParticleBase b)
        {
            Vector2 n = Vector2.Normalize(b.Position - a.Position);
            Vector2 cm = (a.Mass * a.Velocity + b.Mass * b.Velocity) / (a.Mass + b.Mass);
            float vel_thresh = 0.0f;
            if (Vector2.Dot(a.Velocity - cm, n) > vel_thresh &&
                Vector2.Dot(b.Velocity - cm, n) < -vel_thresh)
            {
                GameState.CollisionSound(a, b);
                a.frame.Velocity -= (1 + elasticity) * Vector2.Dot(a.frame.Velocity - cm, n) * n;
                b.frame.Velocity -= (1 + elasticity) * Vector2.Dot(b.Velocity - cm, n) * n;
            }
        }

        public override void Draw(IRender renderContext)
        {
            Matrix w = renderContext.WorldMatrix;
            // Scales the unit shape by size, moves it to Position, then applies the caller's
            // matrix, which is restored after drawing so siblings are unaffected.
            renderContext.WorldMatrix = Matrix.CreateScale(size) * Matrix.CreateTranslation(new Vector3(Position, 0)) * w;
            base.Draw(renderContext);
            renderContext.WorldMatrix = w;
        }
    }

    /// <summary>
    /// Gas puff drawn as a pooled quad; it cools at a constant rate, grows as it cools and removes
    /// itself once heat reaches zero.
    /// </summary>
    class SolarGasParticle : ParticleBase,IFactoryItem
    {
        public int Pooldex
        {
            get { return pooldex; }
            set { pooldex = value; }
        }
        int pooldex;
        float heat;
        TechniquePool.PoolQuad visualQuad;
        float rot, rotInc;

        private SolarGasParticle() : base() { }

        public static SolarGasParticle New(InertialFrame frame, float mass, float size, float heat)
        {
            // Takes an instance from the pool and sets its particle state afresh.
            SolarGasParticle ret = SolarGasParticle.Factory.Create();
            ret.ObjectInit();
            ret.ParticleBaseInit(frame, mass, size);
            ret.heat = heat;
            ret.visualQuad = Techniques.SolarGasParticles.Acquire();
            ret.visual = ParticleVisualStrategy.New(ParticleTypeVisuals.SolarGasVisualStrategy);
            // Drawing is done by baking visualQuad in Draw; _Draw throws.
            ret.SetFlag(ObjectFlags.NoInternalDraw);
            ParticleTypeVisuals.SolarGasVisualStrategy.Init(ret);
            ret.rot = GameState.RandRange(0, MathHelper.TwoPi);
            ret.rotInc = GameState.RandRange(-1, 1);
            return ret;
        }

        public override void Collide(IParticle other, float dt) { }

        public override void Draw(IRender renderContext)
        {
            Matrix w = renderContext.WorldMatrix;
            renderContext.WorldMatrix = Matrix.CreateRotationZ(rot) * Matrix.CreateScale(size * ParticleTypeVisuals.SolarGasVisualStrategy.DrawSize) * Matrix.CreateTranslation(new Vector3(Position, 0)) * w;
            // Channels above 1 saturate: heat 0.5 gives red 1, green 0.3, blue 0.15 and alpha
            // equal to the context alpha, so the puff dims as it cools.
            visualQuad.Color = new Color(3 * heat, .6f * heat, .3f * heat, 2f*heat*renderContext.Alpha);
            visualQuad.Bake(renderContext.WorldMatrix, renderContext.Layer+this.Layer);
            base.Draw(renderContext);
            renderContext.WorldMatrix = w;
        }

        protected override void _Draw(GraphicsDevice device)
        {
            throw new NotSupportedException();
        }

        public override void Destroy()
        {
            base.Destroy();
            visualQuad.Destroy();
            // Returned to the pool only after the quad is freed.
            Factory.Return(this);
        }

        public override void Update(float dt)
        {
            base.Update(dt);
            // Heat falls 0.7 per unit of dt; size grows by 3·size/(1 + 3·heat)·0.7·dt, so heat 1,
            // size 1, dt 0.1 adds 0.0525, and growth quickens as heat falls.
            heat -= Tweak.StarGasHeatDecay * dt;
            this.size += ((Tweak.StarGasGrowth * this.size)/(1+Tweak.StarGasGrowth*heat))*Tweak.StarGasHeatDecay*dt;
            rot += dt*rotInc;
            if (heat <= 0)
            {
                GameState.KnownUniverse.RemoveParticle(this);
            }
        }


        /// <summary>
        /// The lambda is the only caller of the private constructor, so New is the way to get
        /// instances.
        /// </summary>
        static Factory<SolarGasParticle> Factory = new Factory<SolarGasParticle>(MemoryPoolSizes.SolarGasParticle,
            () =>
            {
                return new SolarGasParticle();
            });
    }

    /// <summary>
    /// Mass is available without creating particles; callers place created particles with a
    /// Transportation.
    /// </summary>
    public abstract class Suite
    {
        public abstract float Mass
        {
            get;
        }
        public abstract IEnumerable<IParticle> Instantiate();

        /// <summary>
        /// Lazy: nothing is created until enumeration, and each particle is transported as it is
        /// yielded.
        /// </summary>
        public IEnumerable<IParticle> InstantiateAndTransport(Transportation t)
        {
            foreach (IParticle p in Instantiate())
            {
                p.Transport(t);
                yield return p;
            }
        }
    }

    class ThunkSuite : Suite // A container for things we want to instantiate lazily
    {
        Suite suite;
        System.Action trigger;

        public ThunkSuite(Suite suite) : this(suite, null) { }

        public ThunkSuite(Suite suite, System.Action trigger)
        {
            this.suite = suite;
            this.trigger = trigger;
        }

        public override float Mass { get { return suite.Mass; } }

        public override IEnumerable<IParticle> Instantiate()
        {
            // One Thunk stands for the whole wrapped suite, at unit scale and a default frame.
            yield return Thunk.New(suite, 1, new InertialFrame(), trigger);
        }
    }

    class OverlaySuite : Suite
    {
        List<Suite> suites;
        float mass;

        public override float Mass { get { return mass; } }

        /// <summary>
        /// Mass is summed once here; suites added to the list later change Instantiate but not
        /// Mass.
        /// </summary>
        public OverlaySuite(List<Suite> suites)
        {
            this.suites = suites;
            this.mass = 0;
            foreach (Suite s in suites)
                this.mass += s.Mass;
        }

        /// <summary>
        /// All children share one origin; nothing is transported.
        /// </summary>
        public override IEnumerable<IParticle> Instantiate()
        {
            foreach (Suite s in suites)
                foreach (IParticle p in s.Instantiate())
                    yield return p;
        }
    }

    class SizeSwitchSuite : Suite
    {
        float sizeRatio;
        Suite big, small;
        public SizeSwitchSuite(float size, Suite ifSmall, Suite ifBig)
        {
            // Throws unless the two masses differ by at most 0.01.
            if (Math.Abs(ifBig.Mass - ifSmall.Mass) > .01f)
                throw new Exception("Masses do not match");
            big = ifBig;
            small = ifSmall;
            sizeRatio = size;
        }

        public override float Mass { get { return big.Mass; } }

        public override IEnumerable<IParticle> Instantiate()
        {
            yield return SizeSwitchThunk.New(sizeRatio, big, small, 1, new InertialFrame(), null);
        }
    }

    class LiteralOneUseSuite : Suite
    {
        List<IParticle> particles;
        float mass;
        bool instantiated;
        /// <summary>
        /// Particles held by all literal suites not yet instantiated, shown on the monitor panel in
        /// debug mode.
        /// </summary>
        static int thunked;

        public LiteralOneUseSuite(List<IParticle> particles, float mass)
        {
            this.particles = particles;
            this.mass = mass;
            instantiated = false;
            thunked += particles.Count;
            if (Tweak.DebugMode != 0)
                GameState.MonitorPanel.Monitor("Thunked", thunked + "");
        }

        public override float Mass { get { return mass; } }

        /// <summary>
        /// Not an iterator, so the once-only check and the count update run at call time; a second
        /// call throws. It returns the stored list itself.
        /// </summary>
        public override IEnumerable<IParticle> Instantiate()
        {
            if (instantiated) throw new Exception("You're only allowed to instantiate this once!");
            instantiated = true;
            thunked -= particles.Count;
            if (Tweak.DebugMode != 0)
                GameState.MonitorPanel.Monitor("Thunked", thunked+"");
            return particles;
        }
    }

    abstract class SingletonSuite : Suite
    {
        protected float mass;

        public SingletonSuite(float density)
        {
            // π times density, the area of a unit disc, matching the size 1 given to each created
            // particle.
            mass = (float)Math.PI * density;
        }

        public override float Mass { get { return mass; } }
    }

    class RockSuite : SingletonSuite
    {
        private ParticleTypeVisual visualStrategy;

        public RockSuite(float density, ParticleTypeVisual visualStrategy)
            : base(density)
        {
            this.visualStrategy = visualStrategy;
        }

        public override IEnumerable<IParticle> Instantiate()
        {
            yield return RockParticle.New(new InertialFrame(Vector2.Zero, Vector2.Zero), this.mass, 1, visualStrategy);
        }
    }

    class CloudSuite : SingletonSuite
    {
        public CloudSuite(float density) : base(density) { }

        public override IEnumerable<IParticle> Instantiate()
        {
            // Random angle from 0 to 2π.
            yield return CloudParticle.New(new InertialFrame(Vector2.Zero, Vector2.Zero), this.Mass, 1, GameState.RandRange(0, MathHelper.TwoPi));
        }
    }

    class StarSuite : SingletonSuite
    {
        public StarSuite(float density) : base(density) { }

        public override IEnumerable<IParticle> Instantiate()
        {
            yield return StarParticle.New(new InertialFrame(Vector2.Zero, Vector2.Zero), this.Mass, 1);
        }
    }

    class ScaleSuite : Suite
    {
        Suite suite;
        float scale;

        public ScaleSuite(float scale, Suite suite)
        {
            // scale must lie in (0, 1].
            if (scale > 1 || scale <= 0) throw new NotSupportedException();
            this.suite = suite;
            this.scale = scale;
        }

        /// <summary>
        /// Scale 0.5 on a suite of mass 4π gives π.
        /// </summary>
        public override float Mass { get { return this.scale * this.scale * this.suite.Mass; } }

        public override IEnumerable<IParticle> Instantiate()
        {
            foreach (IParticle p in suite.Instantiate())
            {
                p.Transport(new Transportation(this.scale, new Vector2(), new Vector2()));
                yield return p;
            }
        }
    }

    class RingSuite : Suite
    {
        private Suite center;
        private List<Suite> satellites;

        private float totalSatelliteMass;
        private float centerSize;
        private float satelliteSize;

        private static Func<Suite, float> cv = s => s.Mass;
        /// <summary>
        /// Arc between neighbouring satellites divided by 2·holeSize: satelliteSize 0.2, holeSize
        /// 0.1 and 4 satellites give 2π·0.8/0.8 ≈ 6.28.
        /// </summary>
        public static float RingGalaxyTolerance(float satelliteSize, float holeSize, int numSatellites)
        {
            return (float)(Math.PI * 2 * (1 - satelliteSize) / (2 * numSatellites * holeSize));
        }

        public RingSuite(float centerSize, float satelliteSize, Suite center, List<Suite> satellites)
        {
            this.center = center;
            this.satellites = satellites;
            this.centerSize = centerSize;
            this.satelliteSize = satelliteSize;
            this.totalSatelliteMass = this.satellites.Sum(cv);
        }

        public override float Mass { get { return this.centerSize * this.centerSize * this.center.Mass + this.satelliteSize * this.satelliteSize * this.totalSatelliteMass; } }

        public override IEnumerable<IParticle> Instantiate()
        {
            // Masses are already scaled. G = 10, centre π at size 0.5, four satellites totalling
            // 4π at size 0.2: 0.785 + (3/8)·0.503 ≈ 0.974, speed ≈ √9.74 ≈ 3.12; one satellite
            // adds nothing.
            float satelliteSpeed = (float)Math.Sqrt(Tweak.G * ((this.centerSize * this.centerSize * this.center.Mass) + ((this.satellites.Count - 1) / (2f * this.satellites.Count)) * this.satelliteSize * this.satelliteSize * this.totalSatelliteMass));
            foreach (IParticle p in center.Instantiate())
            {
                p.Transport(new Transportation(this.centerSize, Vector2.Zero, Vector2.Zero));
                yield return p;
            }
            // Satellite i sits at angle 2πi/n, distance 1 − satelliteSize, moving at right angles
            // to its offset so all turn the same way: n = 4, i = 1 is at (0, 0.8) for size 0.2 and
            // moves along −x.
            for (int i = 0; i < satellites.Count; i++)
            {
                float theta = (float)(2 * Math.PI) * i / satellites.Count;
                float sint = (float)Math.Sin(theta);
                float cost = (float)Math.Cos(theta);
                Transportation t = new Transportation(this.satelliteSize, (1 - this.satelliteSize) * new Vector2(cost, sint), satelliteSpeed * new Vector2(-sint, cost));
                foreach (IParticle p in satellites[i].Instantiate())
                {
                    p.Transport(t);
                    yield return p;
                }
            }
        }
    }
}
