/*
 * Forward-only music state machine. The To* methods advance the state and change the cymbals cue
 * or the pending fade flags. Update, called every frame, finishes the deferred transitions and
 * restarts the current state's song whenever the media player stops, which makes most tracks loop.
 * Only ToBoot moves backward.
 */
using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace Gravity {
    class MusicScript {
        /// <summary>
        /// The order of these values matters, because every To* method guards with a &gt;=
        /// comparison.
        /// </summary>
        public enum State {
            Stopped = 0, Boot = 1,
            Asteroids0 = 2, Asteroids1 = 3, Asteroids2 = 4, Asteroids3 = 5, Asteroids4 = 6,
            Planets = 7, Stars = 8, Credits = 9
        };

        State state;

        Cue cymbals;

        /// <summary>
        /// Each flag marks a transition that Update completes later.
        /// </summary>
        bool waitingForPlanets;
        bool waitingForStars;
        bool waitingForCredits;


        public MusicScript() {
            waitingForPlanets = false;
            cymbals = null;
            state = State.Stopped;
        }


        public void ToBoot() {
            // ToBoot clears the cue and the pending fades, stops music, and restores the volume
            // that a fade may have lowered.
            if (state == State.Boot)
                return;

            if (cymbals != null)
                cymbals.Stop(AudioStopOptions.Immediate);
            cymbals = null;
            waitingForPlanets = waitingForStars = waitingForCredits = false;

            state = State.Boot;
            MediaPlayer.Stop();
            MediaPlayer.Volume = 1f;
        }


        public void ToAsteroids0() {
            // Calls for stages already reached are ignored; for example, ToAsteroids1 after
            // ToPlanets does nothing. Skipping ahead is allowed, but without ToAsteroids1 no
            // cymbals cue exists, so the later variable updates are skipped.
            if (state >= State.Asteroids0)
                return;

            state = State.Asteroids0;
            // Stopping the player lets Update start the Asteroids song on its next call.
            MediaPlayer.Stop();
        }


        public void ToAsteroids1() {
            if (state >= State.Asteroids1)
                return;

            state = State.Asteroids1;
            // Registering the cue lets Sound.Pause and Sound.Resume reach it.
            cymbals = Sound.Register(Sound.soundBank.GetCue("Cymbals"));
            cymbals.SetVariable("CueInstance", 1f);
            cymbals.Play();
        }


        public void ToAsteroids2() {
            if (state >= State.Asteroids2)
                return;

            state = State.Asteroids2;

            if (cymbals != null)
                cymbals.SetVariable("CueInstance", 2f);
        }


        public void ToAsteroids3() {
            if (state >= State.Asteroids3)
                return;

            state = State.Asteroids3;

            if (cymbals != null)
                cymbals.SetVariable("CueInstance", 3f);
        }


        public void ToAsteroids4() {
            if (state >= State.Asteroids4)
                return;

            state = State.Asteroids4;

            if (cymbals != null)
                cymbals.SetVariable("CueInstance", 4f);
        }


        public void ToPlanets() {
            if (state >= State.Planets)
                return;

            state = State.Planets;

            if (cymbals != null) {
                // The cue ends as authored; Update starts Planets1 once IsStopped is true. Without
                // a cue, the current song plays out and the stopped-player branch then picks
                // Planets2 or Planets3.
                cymbals.Stop(AudioStopOptions.AsAuthored);
                waitingForPlanets = true;
            }
        }


        public void ToStars() {
            if (state >= State.Stars)
                return;

            state = State.Stars;

            // The current song fades out in Update before Stars starts.
            waitingForStars = true;
        }


        public void ToCredits() {
            if (state >= State.Credits)
                return;

            state = State.Credits;

            waitingForCredits = true;
        }


        public void Update(float dt) {
            // With sound disabled, pending transitions stay pending.
            if (!Config.EnableSound)
                return;

            if (waitingForPlanets) {
                if (cymbals == null || cymbals.IsStopped) {
                    MediaPlayer.Play(Musics.Planets1);
                    waitingForPlanets = false;
                }
            }

            if (waitingForStars) {
                // The volume falls by 0.1 per unit of dt, so a full fade from 1 needs dt totalling
                // about 10.
                if (MediaPlayer.Volume > 0.0f)
                    MediaPlayer.Volume -= 0.1f * dt;
                else {
                    MediaPlayer.Play(Musics.Stars);
                    MediaPlayer.Volume = 1f;
                    waitingForStars = false;
                }
            }

            if (waitingForCredits) {
                // This fade is half as fast, needing dt totalling about 20.
                if (MediaPlayer.Volume > 0.0f)
                    MediaPlayer.Volume -= 0.05f * dt;
                else {
                    MediaPlayer.Play(Musics.Credits);
                    MediaPlayer.Volume = 1f;
                    waitingForCredits = false;
                }
            }

            // A stopped player is restarted with the song for the current state; Stopped and
            // Credits get nothing.
            if (MediaPlayer.State == MediaState.Stopped) {
                switch (state) {
                case State.Boot:
                    MediaPlayer.Play(Musics.Boot);

                    // Boot throws if playback did not start.
                    if (MediaPlayer.State == MediaState.Stopped)
                        throw new Exception();
                    break;

                case State.Asteroids0:
                case State.Asteroids1:
                case State.Asteroids2:
                case State.Asteroids3:
                case State.Asteroids4:
                    MediaPlayer.Play(Musics.Asteroids);
                    break;

                case State.Planets:
                    // Later loops in Planets choose between Planets2 and Planets3 each time.
                    MediaPlayer.Play(GameState.Choose<Song>(Musics.Planets2, Musics.Planets3));
                    break;

                case State.Stars:
                    MediaPlayer.Play(Musics.Stars);
                    MediaPlayer.Volume = 1.0f;
                    // If the song ends mid-fade, Stars starts at once at full volume and the fade
                    // is cancelled.
                    waitingForStars = false;
                    break;

                case State.Stopped:
                case State.Credits:
                    break;
                }
            }
        }
    }
}
