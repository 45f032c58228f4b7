/*
 * Tests the two debug windows that open when Tweak.DebugMode is 1. Each test runs inside
 * Debugging, which turns debug mode on and afterwards puts it back to 0, disposes any open
 * TweakPanel or MonitorPanel and clears GameState.MonitorPanel, so the next test starts without
 * leftover panels. Both panels are read through the texts of their labels. The first test drives
 * the tweak panel while the game runs. The second counts how the monitor reports a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Gravity.Tests
{
    public class DebugTests
    {
        /// <summary>
        /// Walks depth first and yields each control before its descendants, so labels inside
        /// nested containers are found too.
        /// </summary>
        static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (var grandchild in All(child))
                    yield return grandchild;
            }
        }

        static string[] Lines(Form panel)
        {
            return All(panel).OfType<Label>().Select(l => l.Text).ToArray();
        }

        static void Debugging(Action test)
        {
            try
            {
                Tweak.DebugMode = 1;
                test();
            }
            finally
            {
                Tweak.DebugMode = 0;
                // ToList copies the forms first, so disposing a panel does not change the
                // collection while it is being walked.
                foreach (var panel in Application.OpenForms.Cast<Form>().Where(f => f is TweakPanel || f is MonitorPanel).ToList())
                    panel.Dispose();
                // Cleared so a later test does not reach this disposed panel through GameState.
                GameState.MonitorPanel = null;
            }
        }

        [Fact]
        public void TheTweakPanelSetsTweaksWhileTheGameRunsAndTheMonitorPanelShowsWhatTheGameReports()
        {
            Debugging(() => GameRun.Play(Panels));
        }

        IEnumerable<Func<bool>> Panels(GameRun run)
        {
            // By the time the controller map shows, the tweak panel is open, which Single asserts.
            yield return () => MainGame.Instance.CurrentMode is ControllerMapMode;
            var tweak = Application.OpenForms.OfType<TweakPanel>().Single();
            Assert.True(tweak.Visible);
            // One line is expected for each public static float or int field of Tweak. Both lists
            // are sorted, so only the names count, not their order.
            var tweaks = typeof(Tweak).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.FieldType == typeof(float) || f.FieldType == typeof(int)).Select(f => f.Name);
            Assert.Equal(tweaks.OrderBy(n => n), Lines(tweak).OrderBy(n => n));

            var label = All(tweak).OfType<Label>().Single(l => l.Text == "IdiotMode");
            // A row's text box and button are matched to its label by having the same Top.
            All(tweak).OfType<TextBox>().Single(t => t.Top == label.Top).Text = "1";
            All(tweak).OfType<Button>().Single(b => b.Top == label.Top).PerformClick();
            Assert.Equal(1, Tweak.IdiotMode);
            // Reset at once, so later steps and tests run with the normal controls.
            Tweak.IdiotMode = 0;

            GameRun.StartLevel();
            var monitor = GameState.MonitorPanel;
            yield return () => Lines(monitor).Length >= 3;
            Assert.True(monitor.Visible);
            Assert.Contains("IsRunningSlowly: False", Lines(monitor));
            Assert.Contains(Lines(monitor), l => l.StartsWith("NumParticles: "));
            Assert.Contains(Lines(monitor), l => l.StartsWith("log10 size: "));
            Assert.Equal(1f, Tweak.HackZoomFactor);
            run.Press(Keys.Escape);
        }

        [Fact]
        public void TheMonitorPanelAddsALineForANewIdAndUpdatesTheLineOfAKnownOne()
        {
            Debugging(() =>
            {
                GameState.Init();
                var monitor = GameState.MonitorPanel;
                var suite = new LiteralOneUseSuite(new List<IParticle> { new MockParticle(), new MockParticle() }, 2);
                // The number is read after "Thunked: ", whose nine characters Substring(9) skips.
                // Instantiating two particles should lower it by two; for example, "Thunked: 10"
                // becomes "Thunked: 8".
                var thunked = Lines(monitor).Single(l => l.StartsWith("Thunked: "));

                suite.Instantiate();

                // Single shows that the known line was rewritten rather than a second one being
                // added.
                Assert.Single(Lines(monitor), l => l.StartsWith("Thunked: "));
                Assert.Contains("Thunked: " + (int.Parse(thunked.Substring(9)) - 2), Lines(monitor));
            });
        }
    }
}
