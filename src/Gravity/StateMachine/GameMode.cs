using Framework.Graphics;
using Framework.Widgets;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Gravity
{
	/// <summary>
	/// Behavior of the game over one duration of time
	/// </summary>
	abstract public class GameMode
	{
		// Root of the object tree
		public World World;

		// Update and draw the game
		public abstract void Update(Input input, GameTime time);
		public abstract void Draw(IRender renderContext);

		// Handle game mode transition
		public abstract void Stop();

		/// <summary>
		/// Check to see if input meets a game-starting condition
		/// </summary>
		/// <param name="input">Input object</param>
		/// <returns>Whether or not game will start</returns>
		protected bool PressStart(Input input)
		{
			// Enter, left mouse button, or gamepad A or Start all count as start.
			return input.Keyboard.Edge((KeyboardState k) => k.IsKeyDown(Keys.Enter)) ||
				input.Mouse.Edge((MouseState m) => m.LeftButton == ButtonState.Pressed) ||
				input.GamePad.Edge((GamePadState g) => g.IsButtonDown(Buttons.A)) ||
				input.GamePad.Edge((GamePadState g) => g.IsButtonDown(Buttons.Start));
		}

		/// <summary>
		/// Reset the game back to the initial state
		/// </summary>
		protected void Reset()
		{
			// Clear objects
			GameState.KnownUniverse.Clear();
			// The universe and techniques are cleared before Init rebuilds state. The
			// OpeningTitlesMode constructor then calls GameState.Init again.
			Techniques.Clear();

			// Set initial state again
			GameState.Init();

			// Reset mode
			MainGame.Instance.CurrentMode = new OpeningTitlesMode();
		}
	}
}
