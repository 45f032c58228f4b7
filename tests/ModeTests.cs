/*
 * Tests how the game moves between its modes. Some tests do this by scripts in a running game and
 * others by stepping a Universe or a mode directly. The scripted tests press P, Backspace and
 * Escape and wait for the mode or music state to follow. The direct tests call Universe.Start, add
 * particles, step the universe and check the mode that results. Run drives a mode without a window
 * by calling its Update with no input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Gravity.Tests
{
    public class ModeTests
    {
        /// <summary>
        /// Read fresh on every use, because the mode changes under the test.
        /// </summary>
        static GameMode Mode { get { return MainGame.Instance.CurrentMode; } }

        /// <summary>
        /// Frames is an upper bound, because the loop stops as soon as the mode is replaced. For
        /// example, Run(endGame, 1000) stops when the credits take over.
        /// </summary>
        static void Run(GameMode mode, int frames)
        {
            // Each frame reports 0.1 s elapsed, so 1000 frames amount to at most 100 s of mode
            // time.
            var time = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.1), TimeSpan.Zero, TimeSpan.FromSeconds(0.1));
            for (int i = 0; i < frames && Mode == mode; i++)
                mode.Update(Universe.NoInput, time);
        }

        [Fact]
        public void PPausesTheCuesAndMusicAndResumesTheSameLevelAndBackspaceInThePauseResets()
        {
            GameRun.Play(Pause);
        }

        IEnumerable<Func<bool>> Pause(GameRun run)
        {
            foreach (var step in GameRun.InLevel())
                yield return step;
            var level = Mode;
            // The first cue Sound keeps must be playing in the level, and it is tracked through
            // pause and resume.
            var overdrive = GameRun.Cues[0];
            Assert.True(overdrive.IsPlaying);

            run.Press(Keys.P);
            yield return () => Mode is PauseMode;
            Assert.True(overdrive.IsPaused);
            // The music state is waited for, not asserted, since it may follow the mode switch
            // later.
            yield return () => MediaPlayer.State == MediaState.Paused;

            run.Press(Keys.P);
            // Resuming must return the very same level object, not a new one.
            yield return () => Mode == level;
            Assert.True(overdrive.IsPlaying);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);

            run.Press(Keys.P);
            yield return () => Mode is PauseMode;
            run.Press(Keys.Back);
            yield return () => Mode is OpeningTitlesMode;
            run.Press(Keys.Escape);
        }

        [Fact]
        public void BackspaceInPlayGoesBackToTheTitlesWithAFreshUniverse()
        {
            GameRun.Play(Back);
        }

        IEnumerable<Func<bool>> Back(GameRun run)
        {
            foreach (var step in GameRun.InLevel())
                yield return step;
            var universe = GameState.KnownUniverse;

            run.Press(Keys.Back);
            yield return () => Mode is OpeningTitlesMode;
            // The old universe is emptied and replaced, and the new one holds no player.
            Assert.Empty(universe.Particles);
            Assert.NotSame(universe, GameState.KnownUniverse);
            Assert.DoesNotContain(GameState.KnownUniverse.Particles, p => p is Playertoid);
            run.Press(Keys.Escape);
        }

        [Fact]
        public void GameOverFadesInAndOutOverTheLevelAndThenResetsToTheTitles()
        {
            GameRun.Play(GameOver);
        }

        IEnumerable<Func<bool>> GameOver(GameRun run)
        {
            foreach (var step in GameRun.InLevel())
                yield return step;

            // Death(true) switches to GameOverMode at once, which the next line asserts without
            // waiting.
            GameState.Player.Death(true);
            Assert.IsType<GameOverMode>(Mode);
            // A volume below one half while still in GameOverMode shows the fade is underway
            // before the titles take over.
            yield return () => MediaPlayer.Volume < 0.5f;
            Assert.IsType<GameOverMode>(Mode);
            yield return () => Mode is OpeningTitlesMode;
            run.Press(Keys.Escape);
        }

        [Fact]
        public void BackspaceSkipsTheGameOver()
        {
            GameRun.Play(SkipGameOver);
        }

        IEnumerable<Func<bool>> SkipGameOver(GameRun run)
        {
            foreach (var step in GameRun.InLevel())
                yield return step;

            GameState.Player.Death(true);
            run.Press(Keys.Back);
            yield return () => Mode is OpeningTitlesMode;
            run.Press(Keys.Escape);
        }

        [Theory]
        [InlineData("fuel")]
        [InlineData("star")]
        [InlineData("rock")]
        public void ThePlayerDiesWhenItsFuelIsSpentAStarOverheatsItOrABiggerRockSwallowsIt(string cause)
        {
            // The fuel case adds nothing and gets 30 steps of 0.1 instead of 3. The star and rock
            // cases must end the game within those 3 steps.
            var universe = Universe.Start(1, 1);
            if (cause == "star")
                universe.Add(StarParticle.New(Universe.At(1.2f, 0), 1, 1));
            if (cause == "rock")
                universe.Add(RockParticle.New(Universe.At(0.5f, 0), 100, 3, ParticleTypeVisuals.AsteroidVisualStrategy));

            universe.Step(cause == "fuel" ? 30 : 3, 0.1f);

            Assert.IsType<GameOverMode>(Mode);
        }

        [Fact]
        public void TheBlackHolesTriggerOpensTheEndGameWithThePlayerInItsWinState()
        {
            var universe = Universe.Start(1, 1);
            new LevelTestGalaxy().Initialize();
            // Clears the known universe 125 times and updates the Zipper with the camera at (1e6,
            // 0). The Thunk nearest the origin is then taken as the black hole.
            for (int i = 0; i < 125; i++)
            {
                GameState.KnownUniverse.Clear();
                CosmosCamera.Position = new Vector2(1e6f, 0);
                GameState.Zipper.Update(0);
            }
            var blackHole = GameState.KnownUniverse.Particles.OfType<Thunk>().OrderBy(t => t.Position.Length()).First();
            CosmosCamera.Position = blackHole.Position;
            // The camera is put on the black hole at a very small zoom before a single step, and
            // that step must open the end game.
            CosmosCamera.Zoom = 1e-4f;

            universe.Step(1);

            Assert.IsType<EndGameMode>(Mode);
            // Once in EndGameMode, the player's death must not switch to game over.
            GameState.Player.Death(true);
            Assert.IsType<EndGameMode>(Mode);
        }

        [Fact]
        public void ThePlayerInItsWinStateExplodesOnceWhenAStarOverheatsIt()
        {
            var universe = Universe.Start(1, 1);
            universe.Add(StarParticle.New(Universe.At(1.2f, 0), 1, 1));
            GameState.Player.SetWinState();
            // The explosions are counted in KnownUniverse's private particleEffects dictionary,
            // read by reflection.
            var effects = (Dictionary<IEffectParticle, bool>)typeof(KnownUniverse)
                .GetField("particleEffects", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameState.KnownUniverse);

            // Steps up to 300 times until the first explosion appears, then two more. Exactly 250
            // explosions means they all came in one step and no second burst followed.
            for (int i = 0; i < 300 && !effects.Keys.Any(e => e is ExplosionParticle); i++)
                universe.Step(1);
            universe.Step(2);

            Assert.Equal(250, effects.Keys.Count(e => e is ExplosionParticle));
        }

        [Fact]
        public void TheEndGameFadesIntoTheCreditsWhichScrollToTheEndAndReset()
        {
            var universe = Universe.Start(1, 1);
            var endGame = new EndGameMode();
            MainGame.Instance.CurrentMode = endGame;

            Run(endGame, 1000);
            var credits = Assert.IsType<CreditsMode>(Mode);
            // 400 frames, or 40 s, into the credits they are still showing. Up to 1000 more must
            // end them at the titles.
            Run(credits, 400);
            Assert.IsType<CreditsMode>(Mode);
            Run(credits, 1000);

            Assert.IsType<OpeningTitlesMode>(Mode);
        }

        [Fact]
        public void BackspaceEndsTheCreditsEarly()
        {
            GameRun.Play(SkipCredits);
        }

        IEnumerable<Func<bool>> SkipCredits(GameRun run)
        {
            foreach (var step in GameRun.InLevel())
                yield return step;
            // Sets the credits directly, without playing through the end game.
            MainGame.Instance.CurrentMode = new CreditsMode();

            run.Press(Keys.Back);
            yield return () => Mode is OpeningTitlesMode;
            run.Press(Keys.Escape);
        }
    }
}
