/*
 * Builds the game state that the physics tests run on. Start creates the game, loads its content,
 * resets GameState and installs a LevelMode on this level. Tests then add particles and advance
 * time with Step, or drive Mode directly.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Gravity.Tests
{
    /// <summary>
    /// The game with its content loaded, as LoadContent leaves it, and a level of the test's own
    /// particles around a player at rest at the origin.
    /// </summary>
    class Universe : Level
    {
        /// <summary>
        /// An input with every device in its default state, for driving LevelMode.Update without
        /// any key, button or stick being active.
        /// </summary>
        public static readonly Input NoInput = new Input
        {
            Keyboard = new EdgeDetector<KeyboardState>(new KeyboardState()),
            Mouse = new EdgeDetector<MouseState>(new MouseState()),
            GamePad = new EdgeDetector<GamePadState>(new GamePadState()),
        };

        public LevelMode Mode;
        float playerMass, playerSize;

        /// <summary>
        /// Order matters: content is loaded before GameState.Init, and the level's mode is made
        /// current only after the Universe exists so that LevelMode can be built on it.
        /// </summary>
        public static Universe Start(float playerMass, float playerSize)
        {
            var game = new MainGame();
            // LoadContent is non-public, so it is invoked through reflection.
            typeof(MainGame).GetMethod("LoadContent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(game, null);
            GameState.Init();
            // Resets the camera, which otherwise keeps the position set by an earlier test.
            CosmosCamera.Position = Vector2.Zero;
            var universe = new Universe { playerMass = playerMass, playerSize = playerSize };
            universe.Mode = new LevelMode(universe);
            MainGame.Instance.CurrentMode = universe.Mode;
            return universe;
        }

        public void Add(params IParticle[] particles)
        {
            foreach (var p in particles)
                GameState.KnownUniverse.AddParticle(p);
        }

        public override Playertoid GetPlayertoid()
        {
            // The player is built from the mass and size given to Start, at rest at the origin.
            return new Playertoid(playerMass, playerSize, 1, Vector2.Zero, Vector2.Zero);
        }

        public override void Initialize()
        {
            // An empty zipper, so no level content unfolds unless a test installs its own zipper.
            GameState.Zipper = new Zipper(new List<IZipLink>());
        }

        public override void Update()
        {
        }

        /// <summary>Steps the universe as LevelMode does, with its collisions.</summary>
        public void Step(int frames, float dt = 0.01f)
        {
            // Each frame passes LevelMode's collision oracle, so absorption and bounces happen
            // just as in play.
            for (int i = 0; i < frames; i++)
                GameState.KnownUniverse.Update(dt, LevelMode.CollisionOracle);
        }

        /// <summary>
        /// Shorthand for a frame at (x, y) with velocity (vx, vy), at rest by default.
        /// </summary>
        public static InertialFrame At(float x, float y, float vx = 0, float vy = 0)
        {
            return new InertialFrame(new Vector2(x, y), new Vector2(vx, vy));
        }
    }
}
