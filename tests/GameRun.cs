/*
 * Runs the real game on the test thread and plays a script against it. A 20 ms Windows Forms timer
 * ticks between frames. It first finds the game window, then evaluates the script's yielded
 * conditions and moves past each one as soon as it holds. Any exception, including the overall
 * timeout, is stored and the game is told to exit. It is rethrown once Run returns. Input goes to
 * the window by invoking Control's protected handlers through reflection. The assembly attribute
 * makes tests run one at a time, because they all share MainGame.Instance and GameState.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Audio;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Gravity.Tests
{
    /// <summary>
    /// Runs the game as Program.Main does and plays a script in its window, between frames:
    /// the script waits for each condition that it yields before it goes on.
    /// </summary>
    class GameRun
    {
        /// <summary>
        /// Stays null until a tick finds the game's form. MoveMouse and Raise use it.
        /// </summary>
        public Form Window;

        public static void Play(Func<GameRun, IEnumerable<Func<bool>>> script, double seconds = 60)
        {
            var run = new GameRun();
            var clock = Stopwatch.StartNew();
            IEnumerator<Func<bool>> steps = null;
            Exception failure = null;
            bool finished = false;
            int step = 0;

            // A Windows Forms timer raises Tick through this thread's message loop, which game.Run
            // pumps, so script code runs between frames and never alongside them.
            var timer = new Timer { Interval = 20 };
            timer.Tick += (sender, e) =>
            {
                try
                {
                    // If the script has finished, the game has not closed in time. Otherwise the
                    // message gives the index of the condition still being waited on.
                    if (clock.Elapsed.TotalSeconds > seconds)
                        throw new TimeoutException(finished ? "the game did not end" : "step " + step + " was not reached in time");
                    if (run.Window == null)
                    {
                        // Only the exact Form type matches, so debug panels, which are subclasses,
                        // are not taken for the game window. The script starts on a later tick.
                        run.Window = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType() == typeof(Form));
                        return;
                    }
                    if (finished)
                        return;
                    if (steps == null)
                    {
                        steps = script(run).GetEnumerator();
                        // A script that yields nothing counts as finished at once.
                        finished = !steps.MoveNext();
                    }
                    // Several conditions that already hold are passed in one tick. step counts the
                    // conditions passed so far; for example, step 2 means the third condition is
                    // the one pending.
                    while (!finished && steps.Current())
                    {
                        finished = !steps.MoveNext();
                        step++;
                    }
                }
                catch (Exception ex)
                {
                    // The first failure is kept. Exceptions from later ticks before the game
                    // closes do not replace it.
                    failure = failure ?? ex;
                    MainGame.Instance.Exit();
                }
            };
            timer.Start();
            try
            {
                // Run blocks until Exit is called or the window closes, and using then disposes
                // the game.
                using (var game = new MainGame())
                    game.Run();
            }
            finally
            {
                timer.Dispose();
            }
            if (failure != null)
                throw new Exception("The script failed", failure);
            // Covers the game closing while the script still had steps to go.
            Assert.True(finished, "The game ended before its script did");
        }

        /// <summary>Goes from the titles into a new level, as the splash screen does.</summary>
        public static void StartLevel()
        {
            MainGame.Instance.CurrentMode = new OpeningTitlesMode();
            MainGame.Instance.CurrentMode = new LevelMode(new LevelTestGalaxy());
        }

        /// <summary>Waits for the controller map, starts the level and waits for its first galaxies.</summary>
        public static IEnumerable<Func<bool>> InLevel()
        {
            yield return () => MainGame.Instance.CurrentMode is ControllerMapMode;
            StartLevel();
            // Waits until the known universe's statistics hold more than 60 entries, as the level
            // tests expect once galaxies have unfolded.
            yield return () => GameState.KnownUniverse.Statistics.Count > 60;
        }

        /// <summary>The cues that Sound keeps.</summary>
        public static List<Cue> Cues
        {
            // Reads Sound's private static list named instances, so this breaks if that field is
            // renamed.
            get { return (List<Cue>)typeof(Sound).GetField("instances", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); }
        }

        /// <summary>A condition that holds once the given time has passed since it was first asked.</summary>
        public static Func<bool> After(double seconds)
        {
            Stopwatch clock = null;
            // The clock starts on the first evaluation, not when After is called. The wait is
            // therefore measured from when the script reaches this step.
            return () => (clock = clock ?? Stopwatch.StartNew()).Elapsed.TotalSeconds >= seconds;
        }

        public void Press(Keys key)
        {
            Hold(key);
            Release(key);
        }

        public void Hold(Keys key)
        {
            Raise("OnKeyDown", new KeyEventArgs(key));
        }

        public void Release(Keys key)
        {
            Raise("OnKeyUp", new KeyEventArgs(key));
        }

        public void MoveMouse(int x, int y)
        {
            // Moves the system cursor to the same window point as the event, so reading the cursor
            // and handling the event agree.
            Cursor.Position = Window.PointToScreen(new System.Drawing.Point(x, y));
            Raise("OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
        }

        public void Click(MouseButtons button)
        {
            Hold(button);
            Release(button);
        }

        public void Hold(MouseButtons button)
        {
            // Button events carry position 0,0. Where the cursor is comes from an earlier
            // MoveMouse.
            Raise("OnMouseDown", new MouseEventArgs(button, 1, 0, 0, 0));
        }

        public void Release(MouseButtons button)
        {
            Raise("OnMouseUp", new MouseEventArgs(button, 1, 0, 0, 0));
        }

        void Raise(string handler, EventArgs args)
        {
            // Invokes the protected OnX method on the window, which raises the same events as real
            // input.
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Window, new object[] { args });
        }
    }
}
