/*
 * Static song slots filled by Load through the content manager. They hold null until Load runs, so
 * it must run before MusicScript plays anything.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Gravity {
    static class Musics {
        public static Song Boot;
        public static Song Asteroids;
        /// <summary>
        /// Planets1 plays once on entering the planets stage, and Planets2 and Planets3 are used
        /// for later loops.
        /// </summary>
        public static Song Planets1, Planets2, Planets3;
        public static Song Stars;
        public static Song Credits;


        public static void Load(ContentManager Content) {
            Boot = Content.Load<Song>(@"Audio\Music\Boot");

            Asteroids = Content.Load<Song>(@"Audio\Music\Asteroids");
            Planets1 = Content.Load<Song>(@"Audio\Music\Planets1");
            Planets2 = Content.Load<Song>(@"Audio\Music\Planets2");
            Planets3 = Content.Load<Song>(@"Audio\Music\Planets3");
            Stars = Content.Load<Song>(@"Audio\Music\Stars");

            Credits = Content.Load<Song>(@"Audio\Music\Credits");
        }
    }
}
