using System;
using Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Gravity
{
	/// <summary>
	/// Mode for end of game
	/// </summary>
	class EndGameMode : GameMode
	{
		SpriteBatch spriteBatch;

		// Opacity of end game stuff and opacity of everything
		float dim;
		float dimdir;
		float playerAmount; // Zoom in to player at start

		/// <summary>
		/// Construct end game mode
		/// </summary>
		public EndGameMode()
		{
			spriteBatch = new SpriteBatch(MainGame.Instance.GraphicsDevice);

			// Bright end of game
			dim = -.2f;
			// dim rises at 0.15 per second from -0.2, so reaching 2 takes about 14.7 s. It then
			// falls about 13.3 s back to 0, which triggers the credits.
			dimdir = 1;
			playerAmount = 1;

			GameState.Player.SetWinState();

			// Nebula making it fade in
			GameState.KnownUniverse.Background.SetNext(new Nebula.CreditsNebula());
		}

		/// <summary>
		/// Update for non-modal behavior
		/// </summary>
		/// <param name="input">Player input</param>
		/// <param name="time">Time when update is called</param>
		public override void Update(Input input, GameTime time)
		{
			float dt = (float)time.ElapsedGameTime.TotalSeconds;

			// Limit dt
			if (dt > .1)
				dt = .1f;

			// Fade in and out
			dim += 0.15f * dimdir * dt;
			// dim is not clamped here and can pass 2 slightly before turning.
			if (dim >= 2)
			{
				dimdir = -1;
			}

			GameState.KnownUniverse.Update(dt * Tweak.GameSpeed, null);

			// Zom for fun!
			float exp = (float)Math.Pow(2, dt * Tweak.GameSpeed *
				Tweak.TitleZoomSpeed * 2);
			CosmosCamera.Zoom *= exp;

			// Transport nebula appropriately
			Transportation t = new Transportation(
				1 / exp / CosmosCamera.Zoom,
				Vector2.Zero, Vector2.Zero);
			GameState.KnownUniverse.Transport(t);

			// Test resize
			GameState.KnownUniverse.Starfield.Resize(1.0006f);

			// Zoom into player at start
			float zoomSpeed = (float)Math.Pow(.95f, dt);
			// playerAmount shrinks 5% per second, easing the camera from the player toward the
			// origin.
			playerAmount *= zoomSpeed;
			CosmosCamera.Position = playerAmount * GameState.Player.Position;

			// Check for termination
			if (dim <= 0 && dimdir < 0)
			{
				// Go to credits now
				MainGame.Instance.CurrentMode = new CreditsMode();
				return;
			}
		}

		/// <summary>
		/// Draw the game
		/// </summary>
		/// <param name="renderContext">Object to draw to</param>
		public override void Draw(IRender renderContext)
		{
			float layer = renderContext.Layer;
			Matrix temp = renderContext.WorldMatrix;

			renderContext.WorldMatrix = CosmosCamera.GetMatrix()
				* Matrix.CreateScale(0.5f, 0.5f, 1)
				* Matrix.CreateTranslation(0.5f, 0.5f, 0)
				* renderContext.WorldMatrix;
			float oldAlpha = renderContext.Alpha;
			// Fade out everything except final screen
			if (dim < 1 && dimdir < 0)
				renderContext.Alpha *= dim;
			GameState.KnownUniverse.Draw(renderContext);

			renderContext.WorldMatrix = Matrix.Identity;
			Techniques.Draw(renderContext);
			renderContext.WorldMatrix = temp;

			// Draw title screen over it at end
			Viewport view = MainGame.Instance.GraphicsDevice.Viewport;

			spriteBatch.Begin();

			// Thin centered screen
			int xoffset = (view.Width - view.Height) / 2;
			spriteBatch.Draw(Textures.TitleScreen,
				new Rectangle(xoffset, 0,
					view.Height, view.Height), new Color(1, 1, 1, dim));

			spriteBatch.End();

			renderContext.WorldMatrix = temp;
			renderContext.Layer = layer;
			renderContext.Alpha = oldAlpha;
		}

		/// <summary>
		/// Handle stopping mode
		/// </summary>
		public override void Stop()
		{

		}
	}
}
