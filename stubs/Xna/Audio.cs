// Stand-in for Microsoft XNA Framework 3.1 (not available here): XACT audio whose engine and banks
// open their files, and whose cues keep their state and play nothing.
using System.IO;
using Microsoft.Xna.Framework.Content;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored, Immediate }

    public class AudioEngine
    {
        public AudioEngine(string settingsFile)
        {
            Open(settingsFile);
        }

        internal static void Open(string file)
        {
            File.OpenRead(ContentManager.TitleFile(file)).Dispose();
        }

        public void SetGlobalVariable(string name, float value) { }
        public void Update() { }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine engine, string file)
        {
            AudioEngine.Open(file);
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine engine, string file)
        {
            AudioEngine.Open(file);
        }

        public Cue GetCue(string name)
        {
            return new Cue();
        }

        public void PlayCue(string name)
        {
            GetCue(name).Play();
        }
    }

    public class Cue
    {
        enum CueState { Prepared, Playing, Paused, Stopped }

        CueState state;

        internal Cue() { }

        public bool IsPlaying { get { return state == CueState.Playing; } }
        public bool IsPaused { get { return state == CueState.Paused; } }
        public bool IsStopped { get { return state == CueState.Stopped; } }

        /// <summary>
        /// Only records the state; XNA would also start the sound.
        /// </summary>
        public void Play() { state = CueState.Playing; }
        /// <summary>
        /// Options are ignored: the cue stops at once, where XNA's AsAuthored lets its authored
        /// release play first.
        /// </summary>
        public void Stop(AudioStopOptions options) { state = CueState.Stopped; }

        public void Pause()
        {
            if (state == CueState.Playing)
                state = CueState.Paused;
        }

        public void Resume()
        {
            if (state == CueState.Paused)
                state = CueState.Playing;
        }

        public void SetVariable(string name, float value) { }
        public void Apply3D(AudioListener listener, AudioEmitter emitter) { }
    }

    public class AudioListener
    {
        public Vector3 Position { get; set; }
        public Vector3 Forward { get; set; }
        public Vector3 Up { get; set; }
    }

    public class AudioEmitter
    {
        public Vector3 Position { get; set; }
    }
}
