/*
 * Runs the credits screen. Each frame it advances the shared universe simulation and zooms the
 * camera, while two card slots scroll upward over it, taking turns through a fixed list of card
 * textures. A dim value fades the cards in and holds once it reaches 2, which is when scrolling
 * starts. It fades them out when the list runs out or when start or back is pressed. Once dim
 * falls to -1 while fading out, the mode resets. Update moves all of this state, and Draw only
 * reads it.
 */
namespace Gravity
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Framework.Graphics;

    class CreditsMode : GameMode
    {
        const float kCardWidth = 860;
        const float kCardHeight = 430;

        SpriteBatch spriteBatch;
        /// <summary>
        /// dim starts at -0.5 and rises at 0.35 × 0.8 = 0.28 per second, so cards stay invisible
        /// for about 1.8 s. They reach full alpha near 5.4 s and start scrolling near 8.9 s, when
        /// dim reaches 2.
        /// </summary>
        float dim;
        float dimdir;
        /// <summary>
        /// track1 starts at 0 and track2 at 1, and each advances by 2, so one slot shows the
        /// even-indexed cards and the other the odd-indexed ones.
        /// </summary>
        int track1;
        int track2;
        float track1Pos;
        float track2Pos;

        List<Texture2D> cards = new List<Texture2D>()
        {
            Textures.CreditsDirected,
            Textures.CreditsLeadEngineer,
            Textures.CreditsMusic,
            Textures.CreditsParticles,
            Textures.CreditsSoundFx,
            Textures.CreditsBackgrounds,
            Textures.CreditsEnd
        };

        public CreditsMode()
        {
            spriteBatch = new SpriteBatch(MainGame.Instance.GraphicsDevice);
            dim = -0.5f;
            dimdir = 0.8f;
            track1 = 0;
            track2 = 1;
            track1Pos = 0;
            // The second slot starts one spacing (card height plus 215) below the first, the same
            // spacing used when a slot wraps.
            track2Pos = kCardHeight + 215;            
        }

        public override void Update(Input input, GameTime time)
        {
            float dt = (float)time.ElapsedGameTime.TotalSeconds;
            // Capping a long frame at 0.1 s keeps the fade and scroll from jumping.
            if (dt > 0.1f)
            {
                dt = 0.1f;
            }

            // While fading in, dim stops rising once it reaches 2, and may overshoot by one step.
            // Once dimdir is negative, dim keeps falling every frame.
            if (dim < 2f || dimdir < 0f)
            {
                dim += 0.35f * dimdir * dt;
            }

            // Cards scroll only once the fade-in has reached its hold value.
            if (dim >= 2f)
            {
                track1Pos -= 50 * dt;
                track2Pos -= 50 * dt;
            }

            // A slot that has scrolled one full spacing above the top takes its next card and is
            // placed one spacing below the other slot, so the two leapfrog. For example, when
            // track1Pos passes -645 with track2Pos near 0, track1Pos becomes about 645 and track1
            // goes from 0 to 2.
            if (track1Pos < -kCardHeight - 215)
            {
                track1 += 2;
                track1Pos = track2Pos + kCardHeight + 215;
            }

            if (track2Pos < -kCardHeight - 215)
            {
                track2 += 2;
                track2Pos = track1Pos + kCardHeight + 215;
            }

            // Once either index runs past the last card, cards fade out slowly at -0.5.
            if (track1 >= cards.Count || track2 >= cards.Count)
            {
                dimdir = -0.5f;
            }

            if ((PressStart(input)) || input.GamePad.Edge(g => g.IsButtonDown(Buttons.Back)) || input.Keyboard.Edge(k => k.IsKeyDown(Keys.Back)))
            {
                // Skipping jumps dim to full alpha and drops it at 0.35 × 4 = 1.4 per second, so
                // the reset comes about 1.4 s later.
                dim = 1f;
                dimdir = -4f;
            }

            // The universe runs at twice game speed with no collision handler.
            GameState.KnownUniverse.Update(dt * Tweak.GameSpeed * 2, null);

            // Zoom is multiplied by 2^(dt·GameSpeed·TitleZoomSpeed·2) each frame. The universe is
            // then transported with a scale derived from that factor and the new zoom.
            float zoomDelta = (float)System.Math.Pow(2, (dt * Tweak.GameSpeed * Tweak.TitleZoomSpeed * 2));
            CosmosCamera.Zoom *= zoomDelta;

            Transportation transport = new Transportation(1.0f / zoomDelta / CosmosCamera.Zoom, Vector2.Zero, Vector2.Zero);
            GameState.KnownUniverse.Transport(transport);

            GameState.KnownUniverse.Starfield.Resize(1.0006f);

            // The reset fires only in the fade-out direction, so the -0.5 starting value does not
            // trigger it.
            if (dim <= -1f && dimdir < 0f)
            {
                Reset();
            }
        }


        public override void Draw(IRender renderContext)
        {
            float layer = renderContext.Layer;
            Matrix worldMatrix = renderContext.WorldMatrix;
            // The universe is drawn through the camera matrix, a half scale and a 0.5 offset,
            // composed before the caller's world matrix. Layer and matrix are restored afterward
            // for the sprite drawing.
            renderContext.WorldMatrix = CosmosCamera.GetMatrix() *
                                        Matrix.CreateScale(0.5f, 0.5f, 1f) *
                                        Matrix.CreateTranslation(0.5f, 0.5f, 0) *
                                        renderContext.WorldMatrix;
            GameState.KnownUniverse.Draw(renderContext);

            renderContext.Layer = layer;
            renderContext.WorldMatrix = worldMatrix;

            Viewport viewport = MainGame.Instance.GraphicsDevice.Viewport;
            spriteBatch.Begin();

            // Each card is as wide as the viewport height and half as tall, centred horizontally.
            // Its top sits a quarter of the height down, plus the slot's scroll offset.
            int cardx = (viewport.Width - viewport.Height) / 2;
            // Alpha is dim clamped to the range 0 to 1.
            float alpha = dim > 0 ? (dim < 1 ? dim / 1 : 1) : 0;
            // An index can pass the card count while the fade-out is still running, so each slot
            // is drawn only while its index is valid.
            if (track1 < cards.Count)
            {
                spriteBatch.Draw(cards[track1], new Rectangle(cardx, viewport.Height / 4 + (int)track1Pos, viewport.Height, viewport.Height / 2), new Color(1,1,1,alpha));
            }

            if (track2 < cards.Count)
            {
                spriteBatch.Draw(cards[track2], new Rectangle(cardx, viewport.Height / 4 + (int)track2Pos, viewport.Height, viewport.Height / 2), new Color(1, 1, 1, alpha));
            }      
      
            spriteBatch.End();
        }

        public override void Stop()
        {
        }
    }
}
