/*
 * A pooled particle that drifts under gravity in an inertial frame and, once the camera reaches
 * it, replaces itself with a scaled instance of its suite before running an optional callback. New
 * takes an object from the pool and InitThunk resets its state. ApplyField sums forces between
 * updates, and Update consumes and clears them. SizeSwitchThunk keeps its own pool and, on unfold,
 * picks a second suite when it is small relative to the player.
 */
using System;
using Framework.Graphics;
using Microsoft.Xna.Framework;
using Framework.Widgets;
using Microsoft.Xna.Framework.Graphics;

namespace Gravity
{
    // Interesting combination of particle and trigger
    // Behaves muchlike a primitive consisting of only white pixels that when the player touches it, it unfolds into a preset suite
    // Acts like a particle until it is touched
    class Thunk : IParticle, IFactoryItem
    {
        #region Data
        int pooldex;
        public int Pooldex
        {
            get { return pooldex; }
            set { pooldex = value; }
        }
        #endregion

        #region Construction
        static Factory<Thunk> Factory = new Factory<Thunk>(1, () => new Thunk());
        public static Thunk New(Suite suite, float scalar, InertialFrame rf, Action trigger)
        {
            Thunk thunk = Factory.Create();
            thunk.InitThunk(suite, scalar, rf, trigger);
            return thunk;
        }
        /// <summary>
        /// Resets every field for reuse from the pool; the field sum is cleared so forces from an
        /// earlier life do not carry over.
        /// </summary>
        protected void InitThunk(Suite suite, float scalar, InertialFrame rf, Action trigger)
        {
            this.suite = suite;
            this.scalar = scalar;
            this.rf = rf;
            field = default(GField);
            this.trigger = trigger;
        }
        #endregion

        #region Properties
        public float Mass
        {
            // Mass grows with the square of the scale: a suite of mass 3 at scalar 2 gives 3 * 2 *
            // 2 = 12.
            get { return suite.Mass * scalar * scalar; }
        }
        public float Size
        {
            get { return this.scalar; }
        }
        public Vector2 Position
        {
            get { return rf.Position; }
        }
        public Vector2 Velocity
        {
            get { return rf.Velocity; }
        }
        #endregion

        #region Member Classes
        static TexturedQuad visual = new TexturedQuad(new Vector2(-.5f, -.5f), new Vector2(.5f, .5f));
        #endregion

        #region Data
        Suite suite;
        float scalar;
        InertialFrame rf;
        GField field;
        protected Action trigger;
        #endregion

        #region Particle Implementation
        /// <summary>
        /// Fields add up over a frame until Update uses and clears them.
        /// </summary>
        public void ApplyField(GField f)
        {
            this.field += f;
        }
        public void Collide(IParticle other, float dt)
        {
            
        }
        public void Draw(Framework.Graphics.IRender cx)
        {
        }
        /// <summary>
        /// Moves the frame through the transport and multiplies the scale, so nested transports
        /// compound: scale 2 and then 3 gives 6.
        /// </summary>
        public void Transport(Transportation t)
        {
            rf = t.TransportFrame(rf);
            scalar *= t.Scale;
        }
        /// <summary>
        /// Virtual so that each subclass returns to its own pool rather than this one.
        /// </summary>
        public virtual void Destroy()
        {
            Factory.Return(this);
        }
        public void Update(float dt)
        {
            // Accelerate
            rf.Accelerate(dt, this.field.V);
            // Cleared after use so the next frame's ApplyField calls start from zero.
            field = default(GField);

            // But unfold if close to camera
            if ((CosmosCamera.Position - rf.Position).Length() < scalar + CosmosCamera.Radius)
            {
                // Unfolds once the distance to the camera centre is less than this thunk's size
                // plus the camera radius, so the two circles overlap: at size 1 and radius 5, any
                // distance under 6 triggers.
                Unfold();
            }
        }
        #endregion

        /// <summary>
        /// Instantiates the suite through a transport at this thunk's scale, position and velocity,
        /// so the suite appears where the thunk was and moves with it; it then removes the thunk
        /// and runs the callback.
        /// </summary>
        protected virtual void Unfold()
        {
            // Now form the suite!
            Transportation tx = new Transportation(scalar, rf.Position, rf.Velocity);
            GameState.KnownUniverse.AddParticlesInside(suite.InstantiateAndTransport(tx));

            // Delete this so it can't be retriggered
            GameState.KnownUniverse.RemoveParticle(this);

            // Invoke any action on destruction
            if (trigger != null)
                trigger();
        }
    }


    // A thunk with elements that "shatter" into another suite if the player is bigger than a certain "switch" size
    class SizeSwitchThunk : Thunk
    {
        #region Construction
        /// <summary>
        /// A separate pool is needed, since the base pool only creates plain Thunk objects.
        /// </summary>
        static Factory<SizeSwitchThunk> Factory = new Factory<SizeSwitchThunk>(1, () => new SizeSwitchThunk());
        /// <summary>
        /// The two suites must have masses within 0.01 of each other, because Mass always reads the
        /// big suite stored as suite and would misstate the mass whenever the small one unfolds.
        /// </summary>
        public new static SizeSwitchThunk New(float sizeSwitch, Suite ifBig, Suite ifSmall, float scalar, InertialFrame rf, Action trigger)
        {
            if (Math.Abs(ifBig.Mass - ifSmall.Mass) > 0.01f)
            {
                throw new Exception("Masses do not match!");
            }

            SizeSwitchThunk thunk = Factory.Create();
            thunk.InitThunk(ifBig, scalar, rf, trigger);
            thunk.ifSmall = ifSmall;
            thunk.sizeRatio = sizeSwitch;
            return thunk;
        }
        public override void Destroy()
        {
            Factory.Return(this);
        }
        #endregion

        #region Properties
        float sizeRatio;
        Suite ifSmall;
        #endregion

        protected override void Unfold()
        {
            // Picks ifSmall when this thunk is smaller than sizeRatio times the player's size:
            // with ratio 0.5 and player size 4, a thunk of size 1.5 unfolds into ifSmall, while
            // one of size 2 takes the big suite.
            if (this.Size < sizeRatio * GameState.Player.Size)
            {
                // Transport ifSmall
                var tx = new Transportation(this.Size, this.Position, this.Velocity);
                // Adds particles one at a time, rather than through AddParticlesInside as the base
                // Unfold does.
                foreach (IParticle p in ifSmall.InstantiateAndTransport(tx))
                {
                    GameState.KnownUniverse.AddParticle(p);
                }

                // Delete this so it can't be retriggered
                GameState.KnownUniverse.RemoveParticle(this);

                // Invoke any action on destruction
                if (trigger != null)
                    trigger();
            }
            else
            {
                base.Unfold();
            }
        }
    }
}
