/*
 * Contract for a simulated body exposing mass, size, position and velocity, with methods to apply
 * a field, advance by a time step, collide with another particle, draw, transport and destroy it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Framework.Graphics;
using Framework.Widgets;

namespace Gravity
{
    public interface IParticle
    {
        float Mass { get; }
        float Size { get; }
        Vector2 Position { get; }
        Vector2 Velocity { get; }
        void ApplyField(GField f);
        void Update(float dt);
        void Draw(IRender renderContext);
        void Transport(Transportation t);
        void Collide(IParticle other, float dt);
        void Destroy();
    }
}
