using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Gravity
{
#if WINDOWS
    static class Program
    {

        static void Main(string[] args)
        {
            using (var game = new MainGame())
                game.Run();
        }

    }
#endif

}
