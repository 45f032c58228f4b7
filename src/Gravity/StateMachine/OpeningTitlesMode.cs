using System;
using Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Gravity
{
	/// <summary>
	/// Screen showing the controller and mouse mappings
	/// </summary>
	class ControllerMapMode : GameMode
	{
		SpriteBatch spriteBatch;

		float dim;
		float dimdir;

		/// <summary>
		/// Construct controller map mode
		/// </summary>
		public ControllerMapMode()
		{
			spriteBatch = new SpriteBatch(MainGame.Instance.GraphicsDevice);

			// dim rises at 0.2 per second from -0.2. At 2 it snaps to 1 and starts falling, so the
			// fade-out always takes 5 s.
			dim = -0.2f;
			dimdir = 1;

			// Setup camera - no force
			CosmosCamera.Zoom = 6 / Tweak.ZoomFactor;
			CosmosCamera.Position = Vector2.Zero;
		}

		/// <summary>
		/// Update for non-modal behavior
		/// </summary>
		/// <param name="input">Player input</param>
		/// <param name="time">Time when update is called</param>
		public override void Update(Input input, GameTime time)
		{
			// Change in time
			float dt = (float)time.ElapsedGameTime.TotalSeconds;

			// Limit dt
			if (dt > .1)
				dt = .1f;

			// Fade in and out
			dim += 0.2f * dimdir * dt;
			if (dim >= 2)
			{
				dim = 1;
				dimdir = -1;
			}

			if (PressStart(input))
			{
				// Start fading out
				if (dim > 1f)
					dim = 1f;

				// Capping dim at 1 makes a start press fade out within 5 s, even at the peak.
				dimdir = -1;
			}

			// Check for termination
			if (dim < 0 && dimdir < 0)
			{
				// Go to opening titles now
				MainGame.Instance.CurrentMode = new OpeningTitlesMode();
			}

		}

		/// <summary>
		/// Draw the game
		/// </summary>
		/// <param name="renderContext">Object to draw to</param>
		public override void Draw(IRender renderContext)
		{
			Matrix temp = renderContext.WorldMatrix;

			renderContext.WorldMatrix = CosmosCamera.GetMatrix()
				* Matrix.CreateScale(0.5f, 0.5f, 1)
				* Matrix.CreateTranslation(0.5f, 0.5f, 0)
				* renderContext.WorldMatrix;

			Viewport view = MainGame.Instance.GraphicsDevice.Viewport;

			spriteBatch.Begin();

			// Thin centered screen
			int xoffset = (view.Width - view.Height) / 2;
			// Two squares of half the screen height side by side, together as wide as the title
			// square and vertically centered.
			spriteBatch.Draw(Textures.ControllerMap,
				new Rectangle(xoffset, view.Height / 4,
					view.Height / 2, view.Height / 2), new Color(1, 1, 1, dim));

			spriteBatch.Draw(Textures.MouseMap,
				new Rectangle(xoffset + view.Height / 2, view.Height / 4,
					view.Height / 2, view.Height / 2), new Color(1, 1, 1, dim));

			spriteBatch.End();

			renderContext.WorldMatrix = temp;
		}

		/// <summary>
		/// Handle stopping mode
		/// </summary>
		public override void Stop()
		{

		}
	}

	/// <summary>
	/// Logo screen at beginning of the game
	/// </summary>
	class OpeningTitlesMode : GameMode
	{
		SpriteBatch spriteBatch;

		float dim;
		float dimdir;

		/// <summary>
		/// Construct title screen mode
		/// </summary>
		public OpeningTitlesMode()
		{
			// State is reinitialized every time the titles are shown, including after Reset.
			GameState.Init();
			GameState.MusicScript.ToBoot();

			spriteBatch = new SpriteBatch(MainGame.Instance.GraphicsDevice);

			dim = -0.2f;
			dimdir = 1;

			// Setup camera - no force
			CosmosCamera.Zoom = 6 / Tweak.ZoomFactor;
			CosmosCamera.Position = Vector2.Zero;
		}

		/// <summary>
		/// Update for non-modal behavior
		/// </summary>
		/// <param name="input">Player input</param>
		/// <param name="time">Time when update is called</param>
		public override void Update(Input input, GameTime time)
		{
			// Change in time
			float dt = (float)time.ElapsedGameTime.TotalSeconds;

			// Limit dt
			if (dt > .1)
				dt = .1f;

			// Fade in and out
			dim += 0.28f * dimdir * dt;
			// The universe advances even on the frame that ends this mode.
			GameState.KnownUniverse.Update(dt * Tweak.GameSpeed, null);
			if (dim >= 2)
			{
				dim = 1;
				dimdir = -1;
			}

			if (PressStart(input))
			{
				// Start fading out
				if (dim > 1f)
					dim = 1f;

				dimdir = -1;
			}

			// Check for termination
			if (dim < 0 && dimdir < 0)
			{
				// Go to splash screen now
				MainGame.Instance.CurrentMode = new SplashMode();

				// Returning skips the zoom and transport on the switching frame.
				return;
			}

			// Zom for fun!
			float exp = (float)Math.Pow(2, dt * Tweak.GameSpeed *
				Tweak.TitleZoomSpeed);
			CosmosCamera.Zoom *= exp;

			// Transport nebula appropriately
			Transportation t = new Transportation(
				1 / exp / CosmosCamera.Zoom,
				Vector2.Zero, Vector2.Zero);
			GameState.KnownUniverse.Transport(t);

			// Test resize
			GameState.KnownUniverse.Starfield.Resize(1.0006f);
		}

		/// <summary>
		/// Draw the game
		/// </summary>
		/// <param name="renderContext">Object to draw to</param>
		public override void Draw(IRender renderContext)
		{
			Matrix temp = renderContext.WorldMatrix;

			renderContext.WorldMatrix = CosmosCamera.GetMatrix()
				* Matrix.CreateScale(0.5f, 0.5f, 1)
				* Matrix.CreateTranslation(0.5f, 0.5f, 0)
				* renderContext.WorldMatrix;
			// Only the starfield and background are drawn here, not the full universe.
			GameState.KnownUniverse.Starfield.Draw(renderContext);
			GameState.KnownUniverse.Background.Draw(renderContext);

			renderContext.WorldMatrix = temp;


			Viewport view = MainGame.Instance.GraphicsDevice.Viewport;

			spriteBatch.Begin();

			// Thin centered screen
			int xoffset = (view.Width - view.Height) / 2;
			spriteBatch.Draw(Textures.TitleScreen,
				new Rectangle(xoffset, 0,
					view.Height, view.Height), new Color(1, 1, 1, 1));

			// Name of the game
			float c = 1.0f / 255.0f;
			// A quarter-height square offset 3/8 of the height, which places it at the center of
			// the title square.
			spriteBatch.Draw(Textures.Hubris, new Rectangle(xoffset +
				3 * view.Height / 8, 3 * view.Height / 8,
				2 * view.Height / 8, 2 * view.Height / 8),
				new Color(245 * c, 222 * c, 179 * c, dim));

			spriteBatch.End();
		}

		/// <summary>
		/// Handle stopping mode
		/// </summary>
		public override void Stop()
		{

		}
	}
}
