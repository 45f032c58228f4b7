/*
 * Plays one level. Construction clears the shared universe, places the level's player particle at
 * a scale derived from the camera zoom, and lets the level initialize. Each Update first handles
 * back (reset) and pause (hand this mode to a PauseMode), then steps the level, turns gamepad or
 * mouse input into thrust and ejection, and advances the universe with CollisionOracle as the pair
 * handler. Finally it recentres and rezooms the camera on the player. Draw renders the universe in
 * camera space with a fade-in alpha, then the techniques overlay in identity space, and restores
 * the render context.
 */
using System;

namespace Gravity
{
    using System.Collections.Generic;
    using Framework.Graphics;
    using Framework.Structures;
    using Framework.Widgets;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    internal class LevelMode : GameMode
    {
        /// <summary>
        /// A random steering rotation between -2π and 2π, used only when IdiotMode is on.
        /// </summary>
        float idiotTheta = GameState.RandRange(-MathHelper.TwoPi, MathHelper.TwoPi);
        Level level;
        Queue<Pair<IParticle, IParticle>> collisionQueue;
        /// <summary>
        /// True while the camera is easing toward the zoom that fits the player's size.
        /// </summary>
        bool zooming;
        /// <summary>
        /// Rises from 0 to 1 and multiplies the draw alpha.
        /// </summary>
        private float fadeIn;
        TexturedQuad shape = new TexturedQuad(new Vector2(-1.5f, -1.5f), new Vector2( 1.5f,  1.5f));

        public LevelMode(Level level)
        {
            this.level = level;
            this.collisionQueue = new Queue<Pair<IParticle,IParticle>>();
            GameState.KnownUniverse.Clear();
            Techniques.Init();
            GameState.Player = level.GetPlayertoid(); 
            // The transport scale is Player.Size / ZoomFactor / camera zoom, and it is applied
            // before the player is added to the universe.
            Transportation t = new Transportation(GameState.Player.Size / Tweak.ZoomFactor / CosmosCamera.Zoom, Vector2.Zero, Vector2.Zero);
            GameState.KnownUniverse.Transport(t);
            GameState.KnownUniverse.AddParticle(GameState.Player);
            level.Initialize();
        }

        public override void Draw(IRender renderContext)
        {
            float layer = renderContext.Layer;
            Matrix worldMatrix = renderContext.WorldMatrix; 
            renderContext.WorldMatrix = CosmosCamera.GetMatrix() *
                                        Matrix.CreateScale(0.5f, 0.5f, 1f) *
                                        Matrix.CreateTranslation(0.5f, 0.5f, 0) * 
                                        renderContext.WorldMatrix;
            // The caller's alpha is saved and restored at the end. It stays multiplied by fadeIn
            // for both the universe and the techniques.
            float alpha = renderContext.Alpha;

            renderContext.Alpha *= fadeIn;

            GameState.KnownUniverse.Draw(renderContext);

            // Techniques are drawn without the camera transform.
            renderContext.WorldMatrix = Matrix.Identity;

            Techniques.Draw(renderContext);

            renderContext.WorldMatrix = worldMatrix;
            renderContext.Layer = layer;
            renderContext.Alpha = alpha;
        }

        void UpdatePlayer(Input input, float dt)
        {
            Playertoid p = GameState.Player;

            // default state
            bool thrust = false;
            bool eject = false;

            Vector2 direction;

            if (Tweak.DebugMode != 0)
            {
                GamePadState state = input.GamePad.State;
                float leftTrigger = state.Triggers.Left;
                // The left trigger sets HackZoomFactor to 2^(5t), which is 1 at rest and 32 when
                // fully pressed.
                Tweak.HackZoomFactor = (float) System.Math.Pow(2, 5 * leftTrigger);
            }

            // A connected player-one gamepad takes priority over the mouse. The stick's Y is
            // flipped to match screen coordinates, where Y grows downward.
            if (GamePad.GetCapabilities(PlayerIndex.One).IsConnected)
            {
                GamePadState state = input.GamePad.State;
                direction = state.ThumbSticks.Left;
                direction.Y = -direction.Y;
                thrust = direction.Length() > Tweak.GamePadDeadZone;
                // Ejection fires only on the update where the right trigger first reaches 0.5, not
                // while it is held.
                eject = input.GamePad.Edge(s => s.Triggers.Right >= 0.5f); 
            }
            else
            {
                MouseState mouse = input.Mouse.State;
                thrust = mouse.LeftButton == ButtonState.Pressed;
                eject = input.Mouse.Edge(m => m.RightButton == ButtonState.Pressed);

                PresentationParameters pm = MainGame.Instance.GraphicsDevice.PresentationParameters;
                // The mouse direction is measured from the screen centre, normalized and scaled by
                // 4, then clamped to length 1 below, so any off-centre mouse gives a unit vector.
                // For example, a mouse at 75% width and 50% height gives (0.25, 0), then (4, 0),
                // then (1, 0).
                direction = new Vector2(mouse.X / (float)pm.BackBufferWidth - 0.5f, 
                                        mouse.Y / (float)pm.BackBufferHeight - 0.5f);
                if (direction != Vector2.Zero)
                    direction.Normalize();
                direction *= 4;
            }

            if (Tweak.IdiotMode != 0)
            {
                float c = (float) System.Math.Cos(idiotTheta);
                float s = (float) System.Math.Sin(idiotTheta);
                // This rotates the direction by idiotTheta. Each update has a 0.2% chance of
                // picking a new angle.
                direction = new Vector2(c * direction.X - s * direction.Y, s * direction.X + c * direction.Y);
                if (GameState.RandRange(0, 1) < 0.002f)
                {
                    idiotTheta = GameState.RandRange(-MathHelper.TwoPi, MathHelper.TwoPi);
                }
            }

            // Direction length is capped at 1, so stick and mouse input share the same range.
            if(direction.Length() > 1)
            {
                direction = direction / direction.Length();
            }

            // Thrust is cleared every update, so it applies only while thrust input is held.
            p.SetThrust(Vector2.Zero);
            if (thrust)
            {
                p.SetThrust(direction);
            }

            if (eject)
            {
                // The eject direction keeps the aim's length but jitters its angle by up to
                // ±EjectSpread. The impulse also scales with the player's size.
                float theta0 = (float)Math.Atan2(direction.Y, direction.X);
                float r = direction.Length();
                float theta = theta0 + GameState.RandRange(-Tweak.EjectSpread, Tweak.EjectSpread);
                Vector2 ejectDirection = r * new Vector2((float)Math.Cos(theta), (float)Math.Sin(theta));
                p.Propel(Tweak.EjectStrength * ejectDirection * p.Size, Tweak.EjectProportion);
            }
        }

        void UpdateCamera(float dt)
        {
            Playertoid p = GameState.Player;
            CosmosCamera.Position = GameState.Player.Position;
            float scale = p.Size / (CosmosCamera.Zoom * Tweak.ZoomFactor);
            if (zooming)
            {
                // The factor is 0.01^dt, so each second the zoom closes 99% of the gap to Size /
                // ZoomFactor. For example, dt = 0.5 gives a factor of 0.1, closing 90% of the gap.
                float factor = (float)System.Math.Pow(0.01, dt);
                CosmosCamera.Zoom = CosmosCamera.Zoom * factor + p.Size / (Tweak.ZoomFactor) * (1 - factor);

                // Easing stops once the scale is within 5% of 1.
                if (0.95f < scale && scale < 1.05f)
                {
                    zooming = false;
                }
            }
            else if (scale < 1f / Tweak.ZoomElastic || scale > Tweak.ZoomElastic)
            {
                // Easing starts, with its sound cue, only when the scale leaves the range
                // 1/ZoomElastic to ZoomElastic and the camera is not already easing.
                zooming = true;
                Sound.soundBank.PlayCue("Zoomout");
            }
        }

        public override void Update(Input input, GameTime time)
        {
            // The fade uses real time, so it is unaffected by GameSpeed and reaches 1 after 2 s.
            fadeIn += 0.5f * (float)time.ElapsedRealTime.TotalSeconds;
            if (fadeIn > 1.0f)
            {
                fadeIn = 1.0f;
            }
            if ((input.GamePad.Edge(g => g.IsButtonDown(Buttons.Back)) || input.Keyboard.Edge(k => k.IsKeyDown(Keys.Back))))
            {
                Reset();
                return;
            }
            if ((input.Keyboard.Edge(k => k.IsKeyDown(Keys.P)) || input.GamePad.Edge(k => k.Buttons.Start == ButtonState.Pressed)))
            {
                // Update returns at once, because the PauseMode now holds this mode and steps it
                // itself.
                MainGame.Instance.CurrentMode = new PauseMode(this);
                return;
            }
            if (Tweak.DebugMode != 0)
            {
                GameState.MonitorPanel.Monitor("NumParticles", GameState.KnownUniverse.Statistics.Count.ToString());
            }

            // Game-step time is scaled by GameSpeed and is not capped.
            float dt = Tweak.GameSpeed * (float)time.ElapsedGameTime.TotalSeconds;          

            level.Update();
            UpdatePlayer(input, dt);

            int oldCount = GameState.KnownUniverse.Statistics.Count;
            GameState.Zipper.Update(dt);
            GameState.KnownUniverse.Update(dt, CollisionOracle);
            int newCount = GameState.KnownUniverse.Statistics.Count;

            // Cloudify and Rethunkify run only on updates where the particle count grew.
            if (newCount > oldCount)
            {
                GameState.KnownUniverse.Cloudify();
                GameState.KnownUniverse.Rethunkify();
            }

            UpdateCamera(dt);
        }

        public static void CollisionOracle(float dt, IParticle ai, IParticle bi)
        {
            // A particle is never paired with itself. Collide runs only on ai, so the pair's order
            // decides whose collision logic applies.
            if (ai == bi)
            {
                return;
            }

            // Only collide particles that are both still in the universe.
            if (!GameState.KnownUniverse.ContainsParticle(ai) || !GameState.KnownUniverse.ContainsParticle(bi))
            {
                return;
            }

            ai.Collide(bi, dt);
        }

        public override void Stop()
        {
        }
    }
}
