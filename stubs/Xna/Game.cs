// Stand-in for Microsoft XNA Framework 3.1 (not available here): the game loop, in a Windows Forms
// window whose keyboard and mouse feed Microsoft.Xna.Framework.Input.
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XnaKeys = Microsoft.Xna.Framework.Input.Keys;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalRealTime = totalRealTime;
            ElapsedRealTime = elapsedRealTime;
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalRealTime { get; private set; }
        public TimeSpan ElapsedRealTime { get; private set; }
        public TimeSpan TotalGameTime { get; private set; }
        public TimeSpan ElapsedGameTime { get; private set; }
        /// <summary>Always false in the stand-in.</summary>
        public bool IsRunningSlowly { get { return false; } }
    }

    public class GraphicsDeviceManager
    {
        Game game;

        public GraphicsDeviceManager(Game game)
        {
            this.game = game;
            game.graphics = this;
            GraphicsDevice = new GraphicsDevice();
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool IsFullScreen { get; set; }

        /// <summary>Sizes the back buffer and the game's window: the whole screen when IsFullScreen is set.</summary>
        public void ApplyChanges()
        {
            GraphicsDevice.PresentationParameters.BackBufferWidth = PreferredBackBufferWidth;
            GraphicsDevice.PresentationParameters.BackBufferHeight = PreferredBackBufferHeight;
            GraphicsDevice.Viewport = new Viewport { Width = PreferredBackBufferWidth, Height = PreferredBackBufferHeight };

            Form form = game.form;
            if (form == null)
                return;
            // The window is made to cover the primary screen, but the display mode is left alone,
            // so the back buffer keeps the preferred size; XNA's full screen switches the display
            // to that size instead.
            if (IsFullScreen)
            {
                form.FormBorderStyle = FormBorderStyle.None;
                form.Bounds = Screen.PrimaryScreen.Bounds;
            }
            else
            {
                form.FormBorderStyle = FormBorderStyle.FixedSingle;
                form.ClientSize = new System.Drawing.Size(PreferredBackBufferWidth, PreferredBackBufferHeight);
            }
        }
    }

    public class Game : IDisposable
    {
        internal GraphicsDeviceManager graphics;
        internal Form form;
        bool exiting;

        public Game()
        {
            Content = new ContentManager(null);
            IsFixedTimeStep = true;
            TargetElapsedTime = TimeSpan.FromTicks(166667);
        }

        public ContentManager Content { get; private set; }
        public GraphicsDevice GraphicsDevice { get { return graphics.GraphicsDevice; } }
        public bool IsFixedTimeStep { get; set; }
        public TimeSpan TargetElapsedTime { get; set; }
        public bool IsMouseVisible { get; set; }

        /// <summary>
        /// Opens the window, initializes the game, then updates and draws it until Exit is called or
        /// the window is closed.
        /// </summary>
        public void Run()
        {
            exiting = false;
            form = new Form { Text = AppDomain.CurrentDomain.FriendlyName, StartPosition = FormStartPosition.Manual, BackColor = System.Drawing.Color.Black };
            form.FormClosed += (s, e) => exiting = true;
            form.KeyDown += (s, e) => Keyboard.Pressed.Press((XnaKeys)e.KeyValue);
            form.KeyUp += (s, e) => Keyboard.Pressed.Release((XnaKeys)e.KeyValue);
            form.MouseMove += (s, e) => { Mouse.X = e.X; Mouse.Y = e.Y; };
            form.MouseDown += (s, e) => Mouse.Pressed.Press(e.Button);
            form.MouseUp += (s, e) => Mouse.Pressed.Release(e.Button);
            if (!IsMouseVisible)
                Cursor.Hide();
            graphics.ApplyChanges();

            Initialize();
            form.Show();

            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan last = TimeSpan.Zero, gameTotal = TimeSpan.Zero;
            while (!exiting)
            {
                Application.DoEvents();
                if (exiting)
                    break;

                TimeSpan now = clock.Elapsed;
                // With a fixed step, each pass through the loop calls Update once and adds exactly
                // TargetElapsedTime to game time however long the pass took, so game time can fall
                // behind real time; XNA calls Update more than once to catch up and sets
                // IsRunningSlowly.
                TimeSpan gameElapsed = IsFixedTimeStep ? TargetElapsedTime : now - last;
                gameTotal += gameElapsed;
                GameTime time = new GameTime(now, now - last, gameTotal, gameElapsed);
                last = now;

                Update(time);
                if (!exiting)
                    Draw(time);

                // Stands in for the wait on the screen's refresh.
                int wait = 16 - (int)(clock.Elapsed - now).TotalMilliseconds;
                if (wait > 0)
                    Thread.Sleep(wait);
            }
            form.Dispose();
            form = null;
        }

        public void Exit()
        {
            exiting = true;
        }

        protected virtual void Initialize()
        {
            LoadContent();
        }

        protected virtual void LoadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }

        public void Dispose()
        {
            if (form != null)
                form.Dispose();
        }
    }
}
