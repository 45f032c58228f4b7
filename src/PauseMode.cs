/*
 * An overlay that pauses another mode. It pauses sound on construction and keeps stepping the mode
 * beneath with game time slowed as the fade rises. It draws a pulsing pause icon whose alpha
 * follows fade. P or Start flips between fading in and fading out. When a fade-out completes, the
 * underlying mode becomes current again, and back resets.
 */
namespace Gravity
{
    using Framework.Graphics;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;

    public class PauseMode : GameMode
    {
        private float fadedir = 1.0f;
        GameMode underneath;
        SpriteBatch spriteBatch;
        float etime;
        float fade;

        public PauseMode(GameMode under)
        {
            underneath = under;
            spriteBatch = new SpriteBatch(MainGame.Instance.GraphicsDevice);
            Sound.Pause();
        }

        public override void Draw(IRender renderContext)
        {
            underneath.Draw(renderContext);

            Viewport viewport = MainGame.Instance.GraphicsDevice.Viewport;
            // Brightness pulses between 0 and 0.8, with a period of 4π (about 12.6) seconds of
            // real time.
            float x = (float)(0.5 * System.Math.Cos(0.5f * etime) + 0.5) * 0.8f;
            Color color = new Color(x, x, x, fade);
            spriteBatch.Begin();
            spriteBatch.Draw(Textures.PauseButton, new Rectangle((int)(0.4f * viewport.Width),
                (int)(0.3f * viewport.Height), (int)(0.2f * viewport.Width), (int)(0.2f * viewport.Height)), color);
            spriteBatch.End();
        }

        public override void Update(Input input, GameTime time)
        {
            etime += (float)time.ElapsedRealTime.TotalSeconds;
            fade += fadedir * (float)time.ElapsedGameTime.TotalSeconds;

            bool resume = input.Keyboard.Edge(k => k.IsKeyDown(Keys.P)) ||
                          input.GamePad.Edge(g => g.Buttons.Start == ButtonState.Pressed);

            // Fading in, the underlying time is scaled by 0.5^(5·fade), from 1 down to 1/32.
            // Fading out, it is scaled by 1 - 0.5^(2·(1-fade)), from 0 up to 0.75. At full fade,
            // or on the update where resume is pressed, the underlying mode is not stepped and
            // music is paused.
            if (fade < 1f && !resume)
            {
                float factor = this.fadedir > 0 
                    ? (float)System.Math.Pow(.5f, 5f * fade)
                    : (1 - (float)System.Math.Pow(.5f, 2f * (1 - fade)));
                // Only elapsed game time is scaled; the real-time values pass through unchanged.
                underneath.Update(input, new GameTime(time.TotalRealTime, time.ElapsedRealTime, time.TotalGameTime, System.TimeSpan.FromSeconds(factor * time.ElapsedGameTime.TotalSeconds)));
            }
            else
            {
                MediaPlayer.Pause();
            }

            // Music volume follows 1 - fade, clamped to the range 0 to 1.
            MediaPlayer.Volume = MathHelper.Clamp(1f - fade, 0f, 1f);

            if (resume)
            {
                // A press while fading in resumes sound and music and starts fading out from at
                // most 1. A press while fading out pauses sound again and fades back in.
                if (fadedir > 0)
                {
                    Sound.Resume();
                    MediaPlayer.Resume();
                    fadedir = -1;
                    fade = System.Math.Min(fade, 1);
                }
                else
                {
                    Sound.Pause();
                    fadedir = 1f;
                }
            }

            // Back is checked only on updates where the underlying mode is not being restored.
            if (fadedir < 0 && fade <= 0)
            {
                MainGame.Instance.CurrentMode = underneath;
            }
            else if (input.GamePad.Edge(g => g.IsButtonDown(Buttons.Back)) || input.Keyboard.Edge(k => k.IsKeyDown(Keys.Back)))
            {
                Reset();
            }
        }

        void Resume()
        {
            Sound.Resume();
            MainGame.Instance.CurrentMode = underneath;
        }

        public override void Stop()
        {
            underneath.Stop();
        }
    }
}
