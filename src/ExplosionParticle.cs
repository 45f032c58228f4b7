/*
 * Pooled, moving effect particle that shows the explosion visual, fading linearly and growing
 * until it is removed. New sets up the shared frame, field and size state through ParticleLike and
 * builds its own visual strategy. Update first moves the particle through the base class, then
 * advances the visual, alpha and size. When alpha reaches zero, Update asks the universe to remove
 * it, and Destroy releases the visual and returns the object to the pool.
 */
using System;
using Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Gravity
{
    public class ExplosionParticle : ParticleLike, IFactoryItem
    {
        #region Factory Bullshit

        public int Pooldex { get; set; }

        private ExplosionParticle() { }

        private static Factory<ExplosionParticle> Factory =
            new Factory<ExplosionParticle>(1, () => new ExplosionParticle());

        #endregion

        ParticleVisualStrategy visual;
        float alpha;
        float alphavel;
        float sizevel;

        public static ExplosionParticle New(InertialFrame frame, GField field, float size, float sizevel,
                                        float alpha, float alphavel)
        {
            var newobj = Factory.Create();
            newobj.InitParticleLike(frame, field, size);
            newobj.visual = ParticleVisualStrategy.New(ParticleTypeVisuals.ExplosionVisualStrategy);
            newobj.alpha = alpha;
            newobj.alphavel = alphavel;
            newobj.sizevel = sizevel;
            return newobj;
        }

        public override void Destroy()
        {
            this.visual.Destroy();
            Factory.Return(this);
        }
        public override void Draw(IRender cx)
        {
            Matrix prev_transf = cx.WorldMatrix;
            float prev_alpha = cx.Alpha;
            cx.Alpha *= alpha;

            cx.WorldMatrix = Matrix.CreateScale(this.size) *
                                                Matrix.CreateTranslation(new Vector3(
                                                        this.frame.Position,
                                                        0)) * prev_transf;


            this.visual.Draw(cx);

            cx.Alpha = prev_alpha;
            cx.WorldMatrix = prev_transf;
        }
        public override void Update(float dt)
        {
            base.Update(dt);

            this.visual.Update(dt);
            this.alpha += dt * this.alphavel;
            // Adds sizevel*dt in quadrature: size 3, sizevel 4 and dt 1 give 5, while size 1,
            // sizevel 10 and dt 0.01 give about 1.005 for that step.
            this.size = (float)Math.Sqrt(this.size * this.size + this.sizevel * this.sizevel * dt * dt);

            if (this.alpha <= 0)
            {
                GameState.KnownUniverse.RemoveEffectParticle(this);
            }
        }
    }
}
