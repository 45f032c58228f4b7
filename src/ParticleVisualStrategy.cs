/*
 * Pooled tree node that draws a particle's visual. New takes an instance from a shared Factory,
 * resets its Object state, lets the given ParticleTypeVisual set it up and copies its sizes.
 * Destroy hands the instance back to the Factory.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Framework.Graphics;
using Framework.Widgets;

namespace Gravity
{
    public class ParticleVisualStrategy : Object, IFactoryItem
    {
        int pooldex = 0;
        float drawSize;
        float drawMaxSize;

        public int Pooldex
        {
            get { return pooldex; }
            set { pooldex = value; }
        }

        private ParticleVisualStrategy()
        {
            mChildren = new System.Collections.Generic.List<Object>();
        }

        public float DrawMaxSize { get { return drawMaxSize; } }

        static Factory<ParticleVisualStrategy> Factory = new Factory<ParticleVisualStrategy>(1, () => { return new ParticleVisualStrategy(); });

        public static ParticleVisualStrategy New(ParticleTypeVisual vis)
        {
            ParticleVisualStrategy pvs = Factory.Create();

            pvs.ObjectInit();
            vis.Init(pvs);

            pvs.drawSize = vis.DrawSize;
            pvs.drawMaxSize = vis.DrawMaxSize;
            // With NoInternalDraw set, base Draw never calls _Draw and only draws the children.
            pvs.SetFlag(ObjectFlags.NoInternalDraw);

            return pvs;
        }

        public override void Destroy()
        {
            base.Destroy();
            Factory.Return(this);
        }

        public override void Draw(Framework.Graphics.IRender renderContext)
        {
            Matrix old = renderContext.WorldMatrix;

            // Example: a drawSize of 2 draws every child at twice its size under the current world
            // transform. old is restored afterwards because base Draw only returns to the scaled
            // matrix.
            renderContext.WorldMatrix = Matrix.CreateScale(drawSize) * old;
            base.Draw(renderContext);

            renderContext.WorldMatrix = old;
        }

        protected override void _Draw(Microsoft.Xna.Framework.Graphics.GraphicsDevice device)
        {
            throw new System.NotSupportedException();
        }
    }
}
