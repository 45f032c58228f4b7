/*
 * Plays scripts inside a running level, checking how it starts, how the mouse controls the player
 * and the rotated controls of IdiotMode. Each script reaches the level from the controller map,
 * acts through GameRun's input helpers, then presses Escape to end the game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Gravity.Tests
{
    public class LevelTests
    {
        /// <summary>
        /// Read fresh on every use, since each level start may put a new player in GameState.
        /// </summary>
        static Playertoid Player { get { return GameState.Player; } }

        [Fact]
        public void TheLevelStartsWithThePlayerInTheUniverseTheCameraOnItAndTheAsteroidsUnfolding()
        {
            GameRun.Play(Setup);
        }

        IEnumerable<Func<bool>> Setup(GameRun run)
        {
            yield return () => MainGame.Instance.CurrentMode is ControllerMapMode;
            GameRun.StartLevel();
            Assert.True(GameState.KnownUniverse.ContainsParticle(Player));
            // The camera's zoom must match the player's size divided by ZoomFactor to three
            // decimal places.
            Assert.Equal(Player.Size / Tweak.ZoomFactor, CosmosCamera.Zoom, 3);
            // Right after the start, the statistics hold one entry and the music is stopped. Once
            // more than 60 entries exist, the music plays.
            Assert.Equal(1, GameState.KnownUniverse.Statistics.Count);
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            yield return () => GameState.KnownUniverse.Statistics.Count > 60;
            Assert.True(GameState.KnownUniverse.ContainsParticle(Player));
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            run.Press(Keys.Escape);
        }

        [Fact]
        public void TheLeftButtonThrustsTowardTheCursorAndTheRightButtonEjectsARockTheOtherWay()
        {
            GameRun.Play(Control);
        }

        IEnumerable<Func<bool>> Control(GameRun run)
        {
            foreach (var step in GameRun.InLevel())
                yield return step;
            // With the cursor exactly at the centre, the direction to it has zero length. So no
            // thrust should result, and the velocity must not turn NaN, as normalizing a zero
            // vector would.
            run.MoveMouse(run.Window.ClientSize.Width / 2, run.Window.ClientSize.Height / 2);
            run.Hold(MouseButtons.Left);
            run.Click(MouseButtons.Right);
            yield return GameRun.After(0.2);
            Assert.Equal(Vector2.Zero, Player.thrust);
            Assert.False(float.IsNaN(Player.Velocity.X), "the cursor at the centre gives no direction");
            run.Release(MouseButtons.Left);

            // 300 pixels right of centre, so holding the left button should thrust along +X,
            // exactly UnitX.
            run.MoveMouse(run.Window.ClientSize.Width / 2 + 300, run.Window.ClientSize.Height / 2);
            yield return GameRun.After(0.1);

            run.Hold(MouseButtons.Left);
            yield return () => Player.thrust == Vector2.UnitX;
            Assert.True(GameRun.Cues.Count(c => c.IsPlaying) >= 3, "the thrust cues play");
            run.Release(MouseButtons.Left);
            yield return () => Player.thrust == Vector2.Zero;

            // The particles are snapshotted so the ejected rock can be found as the new one.
            var before = new HashSet<IParticle>(GameState.KnownUniverse.Particles);
            RockParticle ejected = null;
            run.Click(MouseButtons.Right);
            // The ejected rock is the new RockParticle whose mass is a seventh of the player's,
            // within 1e-3. For example, a player of mass 7 gives a rock of mass 1.
            yield return () => (ejected = GameState.KnownUniverse.Particles.OfType<RockParticle>()
                .FirstOrDefault(r => !before.Contains(r) && Math.Abs(r.Mass / Player.Mass - 1f / 7) < 1e-3f)) != null;
            // The cursor lies to the right, so the rock must end up on the left and moving that
            // way.
            Assert.True(ejected.Position.X < Player.Position.X, "the rock leaves behind the player");
            Assert.True(ejected.Velocity.X < Player.Velocity.X, "the rock moves away from the player");
            run.Press(Keys.Escape);
        }

        [Fact]
        public void IdiotModeRotatesTheControls()
        {
            // The finally block puts IdiotMode back even if the run fails, so other tests get
            // normal controls.
            try
            {
                Tweak.IdiotMode = 1;
                GameRun.Play(Idiot);
            }
            finally
            {
                Tweak.IdiotMode = 0;
            }
        }

        IEnumerable<Func<bool>> Idiot(GameRun run)
        {
            yield return () => MainGame.Instance.CurrentMode is ControllerMapMode;
            MainGame.Instance.CurrentMode = new OpeningTitlesMode();
            // Seeded between the titles and the level, so the level's random draws are the same in
            // every run.
            GameState.Random = new Random(7);
            MainGame.Instance.CurrentMode = new LevelMode(new LevelTestGalaxy());
            run.MoveMouse(run.Window.ClientSize.Width / 2 + 300, run.Window.ClientSize.Height / 2);
            yield return GameRun.After(0.1);
            run.Hold(MouseButtons.Left);
            yield return () => Player.thrust != Vector2.Zero;
            // The thrust stays unit length, but an X below 0.99 means it is turned more than about
            // 8 degrees away from the +X cursor direction.
            Assert.Equal(1, Player.thrust.Length(), 3);
            Assert.True(Player.thrust.X < 0.99f, "the thrust is turned away from the cursor");
            run.Release(MouseButtons.Left);
            run.Press(Keys.Escape);
        }
    }
}
