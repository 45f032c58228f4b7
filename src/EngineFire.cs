/*
 * Pooled effect particle that draws one solar-gas fragment near a target particle and fades it
 * out. New records the offset from the target to the spawn position. Update lowers alpha linearly,
 * eases size toward the target's size and re-randomizes the fragment's angle. Draw places the
 * fragment at the target's position plus alpha times that offset, so it closes in on the target
 * while fading. Once alpha reaches zero, Update asks the universe to remove it.
 */
using System;
using Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Gravity
{
    public class EngineFire : IFactoryItem, IEffectParticle
    {
        #region Factory Bullshit

        public int Pooldex { get { return pooldex; } set { pooldex = value; } }

        private EngineFire() { }

        private static Factory<EngineFire> Factory =
            new Factory<EngineFire>(1, () => new EngineFire());

        #endregion

        int pooldex;
        float alpha;
        float alphavel;
        float size;
        Vector2 disp;
        Fragment frag;

        IParticle target;

        public static EngineFire New(InertialFrame frame, GField field, float size,
            float fadeOutTime, IParticle target, Vector4 color)
        {
            var newobj = Factory.Create();
            newobj.alpha = 1.0f;
            newobj.size = size;
            // Linear fade rate: a fadeOutTime of 0.5 gives -2 per second, so alpha goes from 1 to
            // 0 in half a second.
            newobj.alphavel = -1 / fadeOutTime;
            newobj.disp = frame.Position - target.Position;

            newobj.frag = Fragment.New(Techniques.SolarGasParticles.Acquire(), new Color(color), rotation: GameState.RandRange(0, (float)Math.PI * 2),
                rotationSpeed: 0);
            newobj.target = target;

            return newobj;
        }

        public void Destroy()
        {
            frag.Destroy();
            Factory.Return(this);
        }

        public void Transport(Transportation t)
        {
            this.size = t.TransportLength(this.size);
            this.disp *= t.Scale;
        }

        public void Draw(Framework.Graphics.IRender cx)
        {
            // Saved so the context can be restored after drawing and later draws are unaffected.
            Matrix prev_transf = cx.WorldMatrix;
            float prev_alpha = cx.Alpha;

            cx.Alpha *= alpha;
            cx.WorldMatrix = Matrix.CreateScale(this.size) *
                                                Matrix.CreateTranslation(new Vector3(
                                                        target.Position + this.alpha * this.disp,
                                                        0)) * prev_transf;

            this.frag.Draw(cx);

            cx.Alpha = prev_alpha;
            cx.WorldMatrix = prev_transf;
        }

        public void Update(float dt)
        {
            this.alpha += dt * this.alphavel;
            // Exponential easing that does not depend on frame rate: dt = 1 gives ratio 0.1, which
            // closes 90% of the gap to the target's size in one second.
            var ratio = (float)Math.Pow(0.1f, dt);
            this.size = ratio * this.size + (1 - ratio) * this.target.Size;
            this.frag.Theta = GameState.RandRange(0, (float)Math.PI * 2);

            if (this.alpha <= 0)
            {
                GameState.KnownUniverse.RemoveEffectParticle(this);
            }
        }
    }
}
