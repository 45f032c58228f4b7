/*
 * Pooled effect particle that moves like any ParticleLike but draws a caller-supplied visual
 * strategy at constant size. It fades linearly until Update asks the universe to remove it once
 * alpha reaches zero.
 */
using Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Gravity
{
    public class ParticleMimic : ParticleLike, IFactoryItem
    {
        #region Factory Bullshit

        public int Pooldex { get; set; }

        private ParticleMimic() { }

        private static Factory<ParticleMimic> Factory =
            new Factory<ParticleMimic>(1, () => new ParticleMimic());

        #endregion

        ParticleVisualStrategy visual;
        float alpha;
        float alphavel;

        public static ParticleMimic New(InertialFrame frame, GField field, float size, 
                                        ParticleVisualStrategy visual, float alpha, float alphavel)
        {
            var newobj = Factory.Create();
            newobj.InitParticleLike(frame, field, size);
            // The mimic takes ownership: Destroy also destroys this visual, so the caller should
            // not destroy or share it afterwards.
            newobj.visual = visual;
            newobj.alpha = alpha;
            newobj.alphavel = alphavel;
            return newobj;
        }

        public override void Destroy()
        {
            this.visual.Destroy();
            Factory.Return(this);
        }
        public override void Draw(IRender cx)
        {
            // Alpha multiplies into the context's alpha, and the transform scales by size then
            // translates to the frame position before the parent transform; both are restored
            // after drawing.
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
            // base.Update moves the frame and shifts the field before the visual and the fade
            // advance.
            base.Update(dt);

            this.visual.Update(dt);
            this.alpha += dt * this.alphavel;

            if (this.alpha <= 0)
            {
                GameState.KnownUniverse.RemoveEffectParticle(this);
                
            }
        }
    }
}
