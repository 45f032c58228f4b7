using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Framework.Graphics;

namespace Gravity
{
    /// <summary>
    /// Effect-only counterpart of IParticle, with no mass, field or collision.
    /// </summary>
    interface IEffectParticle
    {
        void Draw(IRender cx);      // Draws the fragment.
        void Transport(Transportation t);   // Allows changing of shape
        void Update(float dt);      // Updates its internal state given the elapsed time.
        void Destroy();             // Immediate release of resources.
    }

    /// <summary>
    /// Implemented by pooled types; StarParticle keeps the value in a plain field.
    /// </summary>
    public interface IFactoryItem
    {
        int Pooldex { get; set; }
    }
}
