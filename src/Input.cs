using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Captain = Microsoft.Xna.Framework.Input;

namespace Gravity
{
    public class Input
    {
        public EdgeDetector<Captain.KeyboardState> Keyboard;
        public EdgeDetector<Captain.MouseState> Mouse;
        public EdgeDetector<Captain.GamePadState> GamePad;

        public void Update()
        {
            Keyboard.Update(Captain.Keyboard.GetState());
            Mouse.Update(Captain.Mouse.GetState());
            GamePad.Update(Captain.GamePad.GetState(PlayerIndex.One));
        }
    }
}
