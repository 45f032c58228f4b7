#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Gravity
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    class MainGame : Game
    {
        GraphicsDeviceManager graphics;

        public static MainGame Instance;
        public WindowPrime GameWindow;

        public static Renderer _Renderer;

        public GameMode CurrentMode
        {
            get { return GameWindow.GameWorld.CurrentMode; }
            set { GameWindow.GameWorld.CurrentMode = value; }
        }

        Input input;

        public IParticle endFocus;

        public MainGame()
        {
            // The static instance is set before anything else so other code can reach the game
            // object during setup.
            Instance = this;
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            IsFixedTimeStep = false;
            // 329999 ticks of 100 ns is about 33 ms, roughly 30 frames per second.
            TargetElapsedTime = System.TimeSpan.FromTicks(329999);

            // The mouse pointer is hidden only when a gamepad is found at startup.
            if (GamePad.GetCapabilities(PlayerIndex.One).IsConnected)
            {
                this.IsMouseVisible = false;
            }
            else
            {
                this.IsMouseVisible = true;
            }
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            if (Tweak.DebugMode != 0)
                new TweakPanel().Show();

            // Each edge detector is seeded with the current state so that inputs held at launch
            // are not reported as fresh presses.
            input = new Input()
            {
                Keyboard = new EdgeDetector<KeyboardState>(Microsoft.Xna.Framework.Input.Keyboard.GetState()),
                Mouse = new EdgeDetector<MouseState>(Microsoft.Xna.Framework.Input.Mouse.GetState()),
                GamePad = new EdgeDetector<GamePadState>(Microsoft.Xna.Framework.Input.GamePad.GetState(0)),
            };

            // Game state is created before the window and modes that read it during loading.
            GameState.Init();

            // A configured size of 0 by 0 means use the desktop's current resolution.
            if (Config.ScreenWidth == 0 && Config.ScreenHeight == 0)
            {
                DisplayMode mode = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;

                graphics.PreferredBackBufferWidth = mode.Width;
                graphics.PreferredBackBufferHeight = mode.Height;
            }
            else
            {
                graphics.PreferredBackBufferWidth = Config.ScreenWidth;
                graphics.PreferredBackBufferHeight = Config.ScreenHeight;
            }

            graphics.IsFullScreen = Config.FullScreen;
            // Preferred size and full-screen mode only take effect once applied.
            graphics.ApplyChanges();

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            Textures.Load(Content);
            Sound.Load(Content);
            Musics.Load(Content);

            _Renderer = new Renderer(Content, GraphicsDevice);
            GameWindow = new WindowPrime();
            // One update before a mode is set lets the window lay itself out before the first real
            // frame.
            GameWindow.Update(1.0f);

            CurrentMode = new ControllerMapMode();
            MediaPlayer.Stop();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            input.Update();

            // In debug mode GameState.Init has already created the monitor panel, so it is not
            // null here.
            if (Tweak.DebugMode != 0)
                GameState.MonitorPanel.Monitor("IsRunningSlowly", gameTime.IsRunningSlowly.ToString());

            // The world receives input and time before the window updates, so it acts on this
            // frame's state.
            GameWindow.GameWorld.SetInput(input);
            GameWindow.GameWorld.SetTime(gameTime);
            GameWindow.Update(1.0f);

            // Edge detection exits only on the press itself, not while the key is held down.
            if (input.Keyboard.Edge(k => k.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Escape)))
            {
                this.Exit();
            }

            Sound.Update();
            // Music timing uses real elapsed time, so fades keep their length even when the game
            // runs slowly.
            GameState.MusicScript.Update((float)gameTime.ElapsedRealTime.TotalSeconds);
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Clears to black, with depth reset to 0 and stencil to 0.
            graphics.GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Microsoft.Xna.Framework.Graphics.Color.Black, 0, 0);
            GameWindow.Draw(_Renderer);
            base.Draw(gameTime);
        }
    }
}
