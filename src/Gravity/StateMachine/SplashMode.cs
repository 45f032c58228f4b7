using System;
using Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Gravity
{
	/// <summary>
	/// Title screen mode, which enters to intro level
	/// </summary>
	class SplashMode : GameMode
	{
		SpriteBatch spriteBatch;

		// Aplha values
		float dim;
		float pauseDim;
		float pauseDimDir;

		bool fadingout = false;
		float fadeout = 1f;

		/// <summary>
		/// Normal construction of title mode
		/// </summary>
		public SplashMode()
		{
			spriteBatch = new SpriteBatch(MainGame.Instance.GraphicsDevice);

			GameState.MusicScript.ToBoot();

			// dim starts at -3 and rises 0.1 per second of unscaled game time. The press-start
			// hint stays hidden for 30 s and reaches full at 40 s.
			dim = -3;

			// Initial periodic hint
			pauseDim = 0f;
			// pauseDim bounces between 0 and 1 at 12 per second of scaled time, giving one full
			// blink about every 1/6 s.
			pauseDimDir = 12f;

			// The first wisp spawned after this is Rough, whatever the chain would have picked.
			GameState.KnownUniverse.Background.SetNext(new Nebula.RoughNebula());
		}

		/// <summary>
		/// Update for non-modal behavior
		/// </summary>
		/// <param name="input">Player input</param>
		/// <param name="time">Time when update is called</param>
		public override void Update(Input input, GameTime time)
		{
			// Scaled by GameSpeed, unlike the dim fade-in below.
			float dt = Tweak.GameSpeed * (float)time.ElapsedGameTime.TotalSeconds;

			if (fadingout)
			{
				// Uses real time at 0.5 per second, so the music and title fade-out takes about 2
				// s regardless of game speed.
				fadeout -= 0.5f * (float)time.ElapsedRealTime.TotalSeconds;

				// MediaPlayer.Volume is global, which is why it is set back to 1 when leaving.
				MediaPlayer.Volume = fadeout;
			}

			// Fade in
			dim += .1f * (float)time.ElapsedGameTime.TotalSeconds;
			if (dim > 1)
				dim = 1;

			// Update pause dim
			pauseDim += pauseDimDir * dt;
			if (pauseDim > 1)
			{
				pauseDim = 1;
				pauseDimDir *= -1;
			}
			if (pauseDim < 0)
			{
				pauseDim = 0;
				pauseDimDir *= -1;
			}

			GameState.KnownUniverse.Update(dt, null);

			// Zoom, brah
			// Zom for fun!
			float exp = (float)Math.Pow(2, dt *
				Tweak.TitleZoomSpeed);
			CosmosCamera.Zoom *= exp;

			// Transport nebula appropriately
			Transportation t = new Transportation(
				1 / exp / CosmosCamera.Zoom,
				Vector2.Zero, Vector2.Zero);
			GameState.KnownUniverse.Transport(t);

			// Test resize
			GameState.KnownUniverse.Starfield.Resize(1.0006f);

			if (PressStart(input))
			{
				// Start fading out
				fadingout = true;
			}

			// Check for termination
			if (fadingout && fadeout < 0f)
			{
				// Go to level now
				MainGame.Instance.CurrentMode = new LevelMode(new LevelTestGalaxy());

				// Must reset volume
				MediaPlayer.Volume = 1f;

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
			GameState.KnownUniverse.Draw(renderContext);

			renderContext.WorldMatrix = temp;
			renderContext.Layer = layer;

			// Draw title screen over it at end
			Viewport view = MainGame.Instance.GraphicsDevice.Viewport;

			spriteBatch.Begin();

			// Thin centered screen
			int xoffset = (view.Width - view.Height) / 2;
			spriteBatch.Draw(Textures.TitleScreen,
				new Rectangle(xoffset, 0,
					view.Height, view.Height), new Color(1, 1, 1, fadeout));

			if (dim > 0)
			{
				int quarteroffset = view.Height / 4;

				// Blink off and on
				spriteBatch.Draw(Textures.PressStart,
					new Rectangle(xoffset + quarteroffset, quarteroffset,
						view.Height / 2, view.Height / 2),
					new Color(255, 255, 255,
						(byte)(byte.MaxValue * pauseDim * dim * fadeout)));
			}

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
