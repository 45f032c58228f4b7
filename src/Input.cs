/*
 * Samples keyboard, mouse and the first game pad and passes each state to its EdgeDetector.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Gravity
{
    public class Input
    {
        public EdgeDetector<Microsoft.Xna.Framework.Input.KeyboardState> Keyboard;
        public EdgeDetector<Microsoft.Xna.Framework.Input.MouseState> Mouse;
        public EdgeDetector<Microsoft.Xna.Framework.Input.GamePadState> GamePad;

        public void Update()
        {
            // Each call feeds one new sample to every detector, so call it once per frame.
            Keyboard.Update(Microsoft.Xna.Framework.Input.Keyboard.GetState());
            Mouse.Update(Microsoft.Xna.Framework.Input.Mouse.GetState());
            GamePad.Update(Microsoft.Xna.Framework.Input.GamePad.GetState(PlayerIndex.One));
        }
    }
}
