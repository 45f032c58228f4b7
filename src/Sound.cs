/*
 * Global XACT audio state. Load builds the engine and banks and the cue list. Register tracks cues
 * so Pause and Resume can act on them. Update drops finished cues and ticks the engine. Load must
 * run first, because every other method uses what it creates.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Gravity {
    static class Sound {
        public static AudioEngine audioEngine;
        public static SoundBank soundBank;
        public static WaveBank waveBank;
        static List<Cue> instances;


        public static void Load(ContentManager Content) {
            // The engine and bank files are opened by path relative to the working directory, not
            // through the ContentManager.
            string folder = @"Content\Audio\";

            instances = new List<Cue>();

            audioEngine = new AudioEngine(folder + "Sounds.xgs");
            soundBank = new SoundBank(audioEngine, folder + "Sounds.xsb");
            waveBank = new WaveBank(audioEngine, folder + "Sounds.xwb");
        }


        public static Cue Register(Cue cue) {
            instances.Add(cue);
            return cue;
        }


        public static void Pause() {
            foreach (Cue fx in instances)
                if (fx.IsPlaying)
                    fx.Pause();
        }


        public static void Resume() {
            foreach (Cue fx in instances)
                if (fx.IsPaused)
                    fx.Resume();
        }


        public static void Update() {
            // Pruning stopped cues keeps the list from growing, and Pause and Resume then touch
            // only live cues.
            instances.RemoveAll(fx => fx.IsStopped);
            // The engine's SpeedOfSound is set to half the camera radius each frame; for example,
            // a radius of 100 gives 50.
            audioEngine.SetGlobalVariable("SpeedOfSound", 0.5f * CosmosCamera.Radius);
            audioEngine.Update();
        }
    }
}
