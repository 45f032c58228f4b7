/*
 * Process-wide static settings for screen size, full-screen mode and sound.
 */
namespace Gravity
{
    class Config
    {
        public static int ScreenWidth = 0;
        public static int ScreenHeight = 0;
        public static bool FullScreen = true;
        public static bool EnableSound = true;
    }
}
