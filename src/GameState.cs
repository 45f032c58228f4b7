/*
 * Holds the game's shared global state in static fields and the helpers that read them. Init makes
 * a fresh random generator and an empty known universe, and in debug mode shows a monitor panel.
 * CollisionSound plays two positioned collision cues when the player takes part in a hard enough
 * collision. The random helpers all draw from the shared Random field, so Init must run before any
 * of them is called.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Framework;
namespace Gravity {
    class GameState {
        public static System.Random Random;
        public static MusicScript MusicScript = new MusicScript();
        public static Playertoid Player;
        public static KnownUniverse KnownUniverse;
        public static Zipper Zipper;
        public static MonitorPanel MonitorPanel;

        /// <summary>
        /// Sets the state of the universe to "new game start".
        /// </summary>
        public static void Init() {
            Random = new System.Random();
            KnownUniverse = new KnownUniverse();
            if (Gravity.Tweak.DebugMode != 0) {
                // The panel is created once and reused by later Init calls, so it is not rebuilt
                // when a new game starts.
                if (GameState.MonitorPanel == null) {
                    GameState.MonitorPanel = new MonitorPanel();
                }
                GameState.MonitorPanel.Show();
            }
        }
        /// <summary>
        /// If b is a Playertoid, the call recurses with the arguments swapped, so the sound branch
        /// below only checks a. When neither particle is a Playertoid, nothing plays.
        /// </summary>
        public static void CollisionSound(IParticle a, IParticle b) {
            if (b is Playertoid) {
                CollisionSound(b, a);
                return;
            }
            if (a is Playertoid) {
                // These are the mass-weighted velocity and position of the pair, that is, the
                // centre of mass. The emitter is placed at this position.
                var centerVelocity = (a.Mass * a.Velocity + b.Mass * b.Velocity) / (a.Mass + b.Mass);
                var position = (a.Mass * a.Position + b.Mass * b.Position) / (a.Mass + b.Mass);
                // This sums m·|v − v_cm|² over both particles, which is twice the kinetic energy
                // in the centre-of-mass frame. It is divided by the player's mass and the squared
                // camera radius so the threshold scales with the view. Example: masses 1 and 1
                // moving at (1,0) and (−1,0) give a sum of 2; with player mass 1 and camera radius
                // 10 that is 0.02, above 5e-3, so the cues play.
                float collisionEnergy = (a.Mass * (a.Velocity - centerVelocity).LengthSquared() + b.Mass * (b.Velocity - centerVelocity).LengthSquared()) / 
                    (Player.Mass * CosmosCamera.Radius * CosmosCamera.Radius);

                if (collisionEnergy > 5e-3f) {
                    Cue collision = Sound.soundBank.GetCue("Collision");
                    Cue collision2 = Sound.soundBank.GetCue("Collision2");
                    collision.SetVariable("CollisionEnergy", collisionEnergy);
                    collision2.SetVariable("CollisionEnergy", collisionEnergy);
                    // The listener sits at the player's position, facing −z with +y up. The
                    // emitter is lifted on z by half of a's size.
                    AudioListener listener = new AudioListener();
                    listener.Position = new Vector3(Player.Position, 0.0f);
                    listener.Forward = new Vector3(0.0f, 0.0f, -1.0f);
                    listener.Up = new Vector3(0.0f, 1.0f, 0.0f);
                    AudioEmitter emitter = new AudioEmitter();
                    emitter.Position = new Vector3(position, 0.5f * a.Size);
                    collision.Apply3D(listener, emitter);
                    collision2.Apply3D(listener, emitter);

                    collision.Play();
                    collision2.Play();
                }
            }
        }
        #region Random stuff
        public static float RandRange(float lo, float hi) {
            // Returns a float in [lo, hi).
            return (float)Random.NextDouble() * (hi - lo) + lo;
        }
        public static int RandRange(int lo, int hi) {
            // The result lies in [lo, hi) and needs hi > lo. If hi equals lo, the modulo divides
            // by zero.
            return Math.Abs(Random.Next()) % (hi - lo) + lo;
        }
        public static Vector2 RandRadial() {
            float d = RandRange(0.0f, (float)(2 * Math.PI));
            return new Vector2((float)Math.Cos(d), (float)Math.Sin(d));
        }
        public static Vector3 RandPlanetColor() {
            return new Vector3(RandRange(0.0f, 1.0f), RandRange(0.0f, 1.0f), RandRange (0.0f, 1.0f));
        }
        /// <summary>
        /// Drawing uniformly between the squared bounds and taking the root makes larger values
        /// more likely. Example: min 0, max 2 draws from [0,4), so half the results exceed √2 ≈
        /// 1.41.
        /// </summary>
        public static float QuadraticRandRange(float min, float max) {
            return (float)Math.Sqrt(RandRange(min * min, max * max));
        }
        /// <summary>
        /// This is single-pass reservoir sampling: the i-th element replaces the pick with chance
        /// about 1/i, which gives each element about equal odds. The first element is always taken,
        /// since RandRange(0,1) ≤ 1. An empty array throws at ts[0].
        /// </summary>
        public static T Choose<T>(params T[] ts) {
            int i = 0;
            T retval = ts[0];
            foreach (T t in ts) {
                if (RandRange(0.0f, ++i) <= 1.0f) {
                    retval = t;
                }
            }
            return retval;
        }
        public static bool CoinFlip() {
            return RandRange(0.0f, 1.0f) < 0.5f;
        }
        #endregion
    }
}
