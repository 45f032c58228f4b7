/*
 * Pooled visual particle that drifts, spins, pulses in alpha, grows or shrinks, and fades out as
 * its lifetime runs down. Instances come from a shared Factory through the New overloads, which
 * chain from fewest to most arguments, and go back to it in Destroy. Update advances the motion
 * state, and Draw turns that state into a world matrix and an alpha that it bakes into the
 * borrowed PoolQuad. Dead reports when the caller should destroy it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Framework.Widgets;
using Framework;

namespace Gravity
{
    public class Fragment : Framework.Widgets.Object, IFactoryItem
    {

        private int pooldex = -1;

        public int Pooldex
        {
            get
            {
                return pooldex;
            }
            set
            {
                pooldex = value;
            }
        }

        private TechniquePool.PoolQuad visual;
        private Vector2 position;
        private Vector2 velocity;
        private float rot, rotSpeed;
        private float alpha, minAlpha, maxAlpha, pulsateSpeed;
        private float scale, scaleIncrement;
        private float lifetime, selfDestructRate;
        /// <summary>
        /// Alpha of the color as given, kept apart because Draw overwrites the quad's alpha with a
        /// faded value every frame.
        /// </summary>
        private byte abase;

        public override float Layer
        {
            get
            {
                return Layers.Bottom;
            }
        }

        public Vector2 Position
        {
            get
            {
                // Reads the quad's own position, not the position field that Update moves and Draw
                // uses; assignment is not supported.
                return visual.Position;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public Color Color
        {
            get
            {
                var c = visual.Color;
                // Reports the stored base alpha, so the faded alpha that Draw wrote does not feed
                // back into later reads.
                return new Color(c.R, c.G, c.B, abase);
            }
            set
            {
                abase = value.A;
                visual.Color = value;
            }
        }

        public bool Dead()
        {
            // Lifetime starts at 1, so a fragment dies only once selfDestructRate or a caller
            // drives it to zero or below.
            return lifetime <= 0 || scale <= 0;
        }

        public float Scale { get { return scale; } set { scale = value; } }
        public float Theta { get { return rot; } set { rot = value; } }

        private Fragment() { }

        static Factory<Fragment> Factory = new Factory<Fragment>(MemoryPoolSizes.Fragment, () => { return new Fragment(); });

        public static Fragment New(TechniquePool.PoolQuad visual, Color color, float rotation, float rotationSpeed)
        {
            // Every field is reset here because the Factory may hand back an instance that was
            // used and destroyed earlier.
            var res = Factory.Create();

            res.ObjectInit();
            res.rot = rotation;
            res.rotSpeed = rotationSpeed;
            res.visual = visual;
            res.visual.Color = color;
            res.alpha = 1;
            res.abase = color.A;
            // Equal bounds of 1 and a pulsate speed of 0 keep alpha fixed at 1 unless the longer
            // overload changes them.
            res.minAlpha = 1;
            res.maxAlpha = 1;
            res.pulsateSpeed = 0;
            res.position = Vector2.Zero;
            res.velocity = Vector2.Zero;
            res.scale = 1;
            // An increment of 1 leaves scale unchanged from frame to frame.
            res.scaleIncrement = 1;
            res.lifetime = 1;
            res.selfDestructRate = 0;
            res.SetFlag(ObjectFlags.NoInternalDraw);

            return res;
        }

        public static Fragment New(TechniquePool.PoolQuad visual, Color color, float rotation, float rotationSpeed, float alpha, float minAlpha, float maxAlpha, float pulsateSpeed)
        {
            var res = New(visual, color, rotation, rotationSpeed);
            res.minAlpha = minAlpha;
            res.maxAlpha = maxAlpha;
            res.pulsateSpeed = pulsateSpeed;
            res.alpha = alpha;


            return res;
        }

        public static Fragment New(TechniquePool.PoolQuad visual, Color color, float rotation, float rotationSpeed, float alpha, float minAlpha, float maxAlpha, float pulsateSpeed,
            Vector2 position, Vector2 velocity, float scale, float scaleIncrement, float selfDestructRate)
        {
            var res = New(visual, color, rotation, rotationSpeed, alpha, minAlpha, maxAlpha, pulsateSpeed);
            res.position = position;
            res.velocity = velocity;
            res.scale = scale;
            res.scaleIncrement = scaleIncrement;
            res.selfDestructRate = selfDestructRate;

            return res;
        }

        public override void Destroy()
        {
            base.Destroy();
            visual.Destroy();
            visual = null;
            // The quad is released before this object returns to the pool, so a reused instance
            // never shares a quad with an old one.
            Factory.Return(this);
        }

        public override void Update(float dt)
        {
            base.Update(dt);

            rot += rotSpeed * dt;
            alpha += pulsateSpeed * dt;
            // Alpha bounces between the bounds by reversing speed, e.g. alpha 0.9, max 1, speed
            // 0.5, dt 0.3 gives 1.05, clamped to 1 with speed -0.5.
            if (alpha > maxAlpha)
                { pulsateSpeed *= -1; alpha = maxAlpha; }
            else if (alpha < minAlpha)
                { pulsateSpeed *= -1; alpha = minAlpha; }

            position += velocity * dt;

            // Applied once per call, not scaled by dt, so 0.9 shrinks scale by a tenth each update
            // whatever the frame time.
            scale *= scaleIncrement;

            // With rate -0.5, lifetime falls from 1 to 0 in two seconds.
            if (selfDestructRate != 0f)
                lifetime += selfDestructRate * dt;
        }

        protected override void _Draw(GraphicsDevice device)
        {
            throw new NotSupportedException();
        }

        public override void Draw(Framework.Graphics.IRender renderContext)
        {
            var m = renderContext.WorldMatrix;
            // Scales, then rotates, then translates the fragment before applying the parent
            // transform; the old matrix is saved in m.
            renderContext.WorldMatrix = Matrix.CreateScale(scale) * Matrix.CreateRotationZ(rot) * Matrix.CreateTranslation(Utils.MakeVector3(position)) * renderContext.WorldMatrix;

            // Alpha is then set to base alpha times pulse times context alpha times the square
            // root of lifetime, e.g. 200 × 0.5 × 1 × √0.25 = 50.
            base.Draw(renderContext);

            { var c = visual.Color; c.A = (byte)(abase * alpha * renderContext.Alpha * (float)Math.Sqrt(lifetime)); visual.Color = c; }

            visual.Bake(renderContext.WorldMatrix, renderContext.Layer + Layer);

            // Restores the parent matrix so sibling draws are not affected.
            renderContext.WorldMatrix = m;
        }
    }
}
