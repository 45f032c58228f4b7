// Stand-in for Microsoft XNA Framework 3.1 (not available here): a media player that keeps its
// state and volume, and plays nothing.
namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState { Stopped, Playing, Paused }

    public class Song
    {
        internal Song() { }
    }

    public static class MediaPlayer
    {
        static float volume = 1;

        public static MediaState State { get; private set; }

        public static float Volume
        {
            get { return volume; }
            set { volume = MathHelper.Clamp(value, 0, 1); }
        }

        /// <summary>
        /// Plays no audio, unlike XNA; only State changes.
        /// </summary>
        public static void Play(Song song)
        {
            State = MediaState.Playing;
        }

        public static void Stop()
        {
            State = MediaState.Stopped;
        }

        public static void Pause()
        {
            if (State == MediaState.Playing)
                State = MediaState.Paused;
        }

        public static void Resume()
        {
            if (State == MediaState.Paused)
                State = MediaState.Playing;
        }
    }
}
