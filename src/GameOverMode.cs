/*
 * An overlay shown on top of another mode, which it keeps updating and drawing. It fades in a
 * game-over card while lowering music volume. It then resumes sound and music, fades back out, and
 * resets either when the fade reaches zero or when back is pressed.
 */
namespace Gravity
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;
    using Framework.Graphics;

    public class GameOverMode : GameMode
    {
        private float fadedir = 1.0f;
        GameMode underneath;
        SpriteBatch spriteBatch;
        float etime;
        float fade;

        public GameOverMode(GameMode under)
        {
            underneath = under;
            spriteBatch = new SpriteBatch(MainGame.Instance.GraphicsDevice);
        }

        public override void Draw(IRender renderContext)
        {
            underneath.Draw(renderContext);

            Viewport viewport = MainGame.Instance.GraphicsDevice.Viewport;
            // The card uses fade as its alpha while fading in and stays fully opaque while fading
            // out.
            float a = fadedir > 0 ? fade : 1;
            Color color = new Color(0.8f, 0.8f, 0.8f, a);
            spriteBatch.Begin();
            int cardx = (viewport.Width - viewport.Height) / 2;
            // The card is a square two-thirds of the viewport height. It is centred horizontally,
            // since (W-H)/2 + H/6 + H/3 = W/2.
            spriteBatch.Draw(Textures.GameOver, new Rectangle(cardx + viewport.Height / 6, viewport.Height / 6, viewport.Height * 2 / 3, viewport.Height * 2 / 3), color);

            spriteBatch.End();
        }

        public override void Update(Input input, GameTime time)
        {
            etime += (float)time.ElapsedRealTime.TotalSeconds;
            // Fade changes by 0.2 per second of game time, so each direction takes about 5 s.
            fade += fadedir * (float)time.ElapsedGameTime.TotalSeconds * 0.2f;
            underneath.Update(input, time);

            // Volume falls as the card fades in and rises again as fade drops.
            MediaPlayer.Volume = 1f - fade;
            // At full fade, sound and music resume and the direction flips. Clamping to 1 keeps
            // the fade-out at 5 s.
            if (fade > 1f)
            {
                Sound.Resume();
                MediaPlayer.Resume();
                fadedir = -1.0f;
                fade = Math.Min(fade, 1.0f);
            }

            if ((fadedir < 0 && fade <= 0) || 
                (input.GamePad.Edge(g => g.IsButtonDown(Buttons.Back)) || input.Keyboard.Edge(k => k.IsKeyDown(Keys.Back))))
            {
                Reset();
            }
        }

        public override void Stop()
        {
            underneath.Stop();
        }
    }
}
