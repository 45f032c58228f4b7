/*
 * Drives the game through its title screens with simulated input. GameRun.Play steps each
 * scenario's iterator, which yields conditions for the run to wait on and makes assertions and
 * inputs between them. Every scenario starts on ControllerMapMode and ends with an Escape press.
 * The scenarios check four things: held keys, the timed fade, the reset of the game state with the
 * boot music, and the music fade on the splash.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Gravity.Tests
{
    public class TitleTests
    {
        /// <summary>
        /// Reads the singleton's mode afresh on each access, so a yielded lambda sees whichever
        /// mode is current when it is checked.
        /// </summary>
        static GameMode Mode { get { return MainGame.Instance.CurrentMode; } }

        [Fact]
        public void EnterLeavesTheControllerMapForTheOpeningTitlesAndIsTakenOnceWhileHeld()
        {
            GameRun.Play(ControllerMapHeldEnter);
        }

        IEnumerable<Func<bool>> ControllerMapHeldEnter(GameRun run)
        {
            yield return () => Mode is ControllerMapMode;
            run.Hold(Keys.Enter);
            yield return () => Mode is OpeningTitlesMode;
            // Waits one more step with Enter still held; if the held key were taken again, the
            // titles would move on and the next assertion would fail.
            yield return GameRun.After(1);
            Assert.IsType<OpeningTitlesMode>(Mode);
            run.Release(Keys.Enter);
            run.Press(Keys.Escape);
        }

        [Fact]
        public void TheControllerMapFadesOutByItselfIntoTheOpeningTitles()
        {
            GameRun.Play(ControllerMapAlone);
        }

        IEnumerable<Func<bool>> ControllerMapAlone(GameRun run)
        {
            yield return () => Mode is ControllerMapMode;
            // Twelve steps are still too soon for the map to leave by itself; the next condition
            // then waits with no input at all.
            yield return GameRun.After(12);
            Assert.IsType<ControllerMapMode>(Mode);
            yield return () => Mode is OpeningTitlesMode;
            run.Press(Keys.Escape);
        }

        [Fact]
        public void TheOpeningTitlesResetTheGamePlayTheBootMusicAndAClickGoesToTheSplash()
        {
            GameRun.Play(OpeningTitles);
        }

        IEnumerable<Func<bool>> OpeningTitles(GameRun run)
        {
            yield return () => Mode is ControllerMapMode;
            // Captures the universe before Enter so the later NotSame proves the opening titles
            // built a fresh game state rather than keeping the old one.
            var universe = GameState.KnownUniverse;
            run.Press(Keys.Enter);
            yield return () => Mode is OpeningTitlesMode;
            Assert.NotSame(universe, GameState.KnownUniverse);
            yield return () => MediaPlayer.State == MediaState.Playing;
            run.Click(MouseButtons.Left);
            yield return () => Mode is SplashMode;
            run.Press(Keys.Escape);
        }

        [Fact]
        public void StartOnTheSplashFadesTheMusicOutAndThenStartsTheLevelAtFullVolume()
        {
            GameRun.Play(Splash);
        }

        IEnumerable<Func<bool>> Splash(GameRun run)
        {
            yield return () => Mode is ControllerMapMode;
            // Jumps straight to the splash instead of waiting through the map and titles.
            MainGame.Instance.CurrentMode = new SplashMode();
            run.Press(Keys.Enter);
            // The volume falling below half while the mode is still SplashMode shows the fade
            // happens before the level starts.
            yield return () => MediaPlayer.Volume < 0.5f;
            Assert.IsType<SplashMode>(Mode);
            yield return () => Mode is LevelMode;
            Assert.Equal(1f, MediaPlayer.Volume);
            run.Press(Keys.Escape);
        }
    }
}
