/*
 * Catalogue of visual recipes for particle types. Each recipe is a ParticleTypeVisual whose Init
 * callback adds layered fragments or child objects to a particle, plus DrawSize and DrawMaxSize
 * values. Fixed recipes are static fields, built once and shared by every user. Parameterized
 * recipes are methods that return a new instance capturing their arguments. Most layers take a
 * texture from a Techniques pool, a tint, a random starting angle and a spin speed, and some also
 * pulse in alpha. Star particles also get a FlareGenerator, a child object that spawns, updates,
 * draws and discards short-lived flare fragments.
 */
using Gravity;
using System;
using System.Collections.Generic;
using Framework.Graphics;
using Framework.Widgets;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Gravity
{
    public class ParticleTypeVisuals
    {
        #region Asteroids

        /// <summary>
        /// Each call of Init draws fresh random values, so particles sharing this recipe can still
        /// differ in texture pool, grey level and spin.
        /// </summary>
        public static ParticleTypeVisual AsteroidVisualStrategy = new ParticleTypeVisual
        {
            Init = particle =>
            {
                // One value feeds all three color channels, so the tint is a neutral grey between
                // 0.9 and full white.
                var off_white = GameState.RandRange(0.9f, 1);
                // Picks one of four pools before acquiring, so the texture can vary on each Init
                // call.
                var pool = GameState.Choose(Techniques.AsteroidParticles,
                                      Techniques.AsteroidParticles2,
                                      Techniques.AsteroidParticles3,
                                      Techniques.AsteroidParticles4);

                // base
                particle.AddObject(Fragment.New(
                    pool.Acquire(),
                    new Color(off_white, off_white, off_white, 1),
                    rotation: GameState.RandRange(0, (float)Math.PI * 2),
                    rotationSpeed: GameState.RandRange(-1f, 1f))
                    );
            },
            DrawSize = 1.4f,
            DrawMaxSize = 1.2f
        };

        #endregion

        #region Stars

        /// <summary>
        /// Star recipe: ten fragment layers, all but the plasma layer pulsing in alpha, followed by
        /// a FlareGenerator for short-lived flares.
        /// </summary>
        public static ParticleTypeVisual StarVisualStrategy = new ParticleTypeVisual
        {
            Init = particle =>
            {
                // Returns a new random speed in [-0.6, 0.6] on each call, so the layers using it
                // spin independently instead of sharing one value.
                Func<float> spin = () => GameState.RandRange(-0.6f, 0.6f);

                // Each pulsing layer starts at a random alpha inside its own minAlpha to maxAlpha
                // range, here 0.5 to 0.8. The glow uses pulsateSpeed 0.6, while the base layer
                // below uses 2.
                particle.AddObject(Fragment.New(Techniques.StarGlowParticles.Acquire(),  Color.White,
                                                        rotation: GameState.RandRange(0, (float)Math.PI * 2),
                                                        rotationSpeed: spin(),
                                                        alpha:   GameState.RandRange(0.5f, 0.8f),
                                                        minAlpha:   0.5f,
                                                        maxAlpha:   0.8f,
                                                        pulsateSpeed:       0.6f));


                particle.AddObject(Fragment.New(Techniques.StarBaseParticles.Acquire(),  Color.White,
                                                        rotation: GameState.RandRange(0, (float)Math.PI * 2),
                                                        rotationSpeed: spin(),
                                                        alpha:   GameState.RandRange(0.5f, 0.8f),
                                                        minAlpha:   0.5f,
                                                        maxAlpha:   0.8f,
                                                        pulsateSpeed: 2));

                // The plasma layer has a random angle but no spin and no pulse arguments.
                particle.AddObject(Fragment.New(Techniques.StarPlasmaParticles.Acquire(), Color.White,
                                                        rotation: GameState.RandRange(0, (float)Math.PI * 2),
                                                        rotationSpeed: 0));

                // Dark spots, glow spots and both accent layers share the wide 0.1 to 0.9 alpha
                // range and differ only in texture and pulse speed.
                particle.AddObject(Fragment.New(Techniques.StarDarkSpotsParticles.Acquire(),  Color.White,
                                                        rotation: GameState.RandRange(0, (float)Math.PI * 2),
                                                        rotationSpeed: spin(),
                                                        alpha:   GameState.RandRange(0.1f, 0.9f),
                                                        minAlpha:   0.1f,
                                                        maxAlpha:   0.9f,
                                                        pulsateSpeed:       0.8f));

                particle.AddObject(Fragment.New(Techniques.StarGlowSpotsParticles.Acquire(),  Color.White,
                                                        rotation: GameState.RandRange(0, (float)Math.PI * 2),
                                                        rotationSpeed: spin(),
                                                        alpha:   GameState.RandRange(0.1f, 0.9f),
                                                        minAlpha:   0.1f,
                                                        maxAlpha:   0.9f,
                                                        pulsateSpeed:       0.9f));

                particle.AddObject(Fragment.New(Techniques.StarAccents1Particles.Acquire(),  Color.White,
                                                        rotation: GameState.RandRange(0, (float)Math.PI * 2),
                                                        rotationSpeed: spin(),
                                                        alpha:   GameState.RandRange(0.1f, 0.9f),
                                                        minAlpha:   0.1f,
                                                        maxAlpha:   0.9f,
                                                        pulsateSpeed:       0.6f));

                particle.AddObject(Fragment.New(Techniques.StarAccents2Particles.Acquire(),  Color.White,
                                                        rotation: GameState.RandRange(0, (float)Math.PI * 2),
                                                        rotationSpeed: spin(),
                                                        alpha:   GameState.RandRange(0.1f, 0.9f),
                                                        minAlpha:   0.1f,
                                                        maxAlpha:   0.9f,
                                                        pulsateSpeed:       0.5f));

                // The three spot layers use a narrower spin of ±0.2 instead of spin(), and pulse
                // speeds between 1.2 and 1.5.
                particle.AddObject(Fragment.New(Techniques.StarSpot1Particles.Acquire(),  Color.White,
                                                        rotation: GameState.RandRange(0, (float)Math.PI * 2),
                                                        rotationSpeed: GameState.RandRange(-0.2f, 0.2f),
                                                        alpha:   GameState.RandRange(0.2f, 0.9f),
                                                        minAlpha:   0.2f,
                                                        maxAlpha:   0.9f,
                                                        pulsateSpeed:       1.5f));

                particle.AddObject(Fragment.New(Techniques.StarSpot2Particles.Acquire(),  Color.White,
                                                        rotation: GameState.RandRange(0, (float)Math.PI * 2),
                                                        rotationSpeed: GameState.RandRange(-0.2f, 0.2f),
                                                        alpha:   GameState.RandRange(0.1f, 0.8f),
                                                        minAlpha:   0.1f,
                                                        maxAlpha:   0.8f,
                                                        pulsateSpeed:       1.2f));

                particle.AddObject(Fragment.New(Techniques.StarSpot3Particles.Acquire(),  Color.White,
                                                        rotation: GameState.RandRange(0, (float)Math.PI * 2),
                                                        rotationSpeed: GameState.RandRange(-0.2f, 0.2f),
                                                        alpha:   GameState.RandRange(0.1f, 0.8f),
                                                        minAlpha:   0.1f,
                                                        maxAlpha:   0.8f,
                                                        pulsateSpeed:       1.3f));

                // Unlike the fragment layers, this child object manages its own list of flare
                // fragments.
                particle.AddObject(new FlareGenerator());

            },
            DrawSize = 1.3f,
            DrawMaxSize = 1.2f
        };

        #endregion

        #region SolarGas

        /// <summary>
        /// Init adds nothing, so a particle using this recipe gets only the size values.
        /// </summary>
        public static ParticleTypeVisual SolarGasVisualStrategy = new ParticleTypeVisual
        {
            Init = particle =>
            {
            },
            DrawSize = 1.2f,
            DrawMaxSize = 1
        };

        #endregion

        #region Clouds

        /// <summary>
        /// Builds a new recipe on each call that captures theta and color. Every particle
        /// initialized from it gets one cloud fragment tinted by color, with theta and 0 passed
        /// positionally after the tint.
        /// </summary>
        public static ParticleTypeVisual CloudVisualStrategy(float theta, Vector4 color)
        {
            return new ParticleTypeVisual
            {
                Init = particle =>
                {
                    particle.AddObject(Fragment.New(Techniques.CloudParticles.Acquire(), new Color(color), theta, 0));
                },
                DrawSize = 1.0f,
                DrawMaxSize = 1
            };
        }

        #endregion

        #region Planets

        /// <summary>
        /// Four-layer planet: a base, two cloud layers and a black shadow. The base and clouds are
        /// tinted by the three given RGB vectors.
        /// </summary>
        public static ParticleTypeVisual PlanetVisualStrategy(Vector3 colorBase, Vector3 colorCloud1, Vector3 colorCloud2)
        {
            return new ParticleTypeVisual
            {
                Init = particle =>
                {
                    // A single sign shared by the base and both cloud layers, so they all turn the
                    // same way at 0.2, 0.4 and 0.5 times it.
                    var v = GameState.Choose(-1f, 1f);

                    particle.AddObject(Fragment.New(Techniques.PlanetBaseParticles.Acquire(), new Color(colorBase),
                            rotation: GameState.RandRange(0, (float)Math.PI * 2), rotationSpeed: 0.2f * v));

                    particle.AddObject(Fragment.New(Techniques.PlanetClouds1Particles.Acquire(), new Color(colorCloud1),
                            rotation: GameState.RandRange(0, (float)Math.PI * 2), rotationSpeed: 0.4f * v));

                    // The second cloud layer starts at alpha 0.35, with pulsateSpeed 0 and a 0 to
                    // 1 alpha range.
                    particle.AddObject(Fragment.New(Techniques.PlanetClouds2Particles.Acquire(), new Color(colorCloud2),
                            rotation: GameState.RandRange(0, (float)Math.PI * 2), rotationSpeed: 0.5f * v,
                            alpha: 0.35f, minAlpha: 0, maxAlpha: 1, pulsateSpeed: 0));

                    // The shadow has rotation 0 and speed 0, so it keeps a fixed orientation while
                    // the other layers turn.
                    particle.AddObject(Fragment.New(Techniques.PlanetShadowParticles.Acquire(), Color.Black,
                            rotation: 0, rotationSpeed: 0));
                },
                DrawSize = 1.2f,
                DrawMaxSize = 1
            };
        }

        /// <summary>
        /// Each color comes from its own RandPlanetColor call, so the base and clouds are colored
        /// independently.
        /// </summary>
        public static ParticleTypeVisual PlanetVisualStrategyRandColor()
        {
            return PlanetVisualStrategy(GameState.RandPlanetColor(), GameState.RandPlanetColor(),GameState.RandPlanetColor());
        }

        /// <summary>
        /// Picks one of eight fixed planet palettes; each call returns a freshly built recipe.
        /// </summary>
        public static ParticleTypeVisual PlanetVisualStrategyStageOne()
        {
            // Constructing a recipe only stores its Init lambda, and texture acquisition happens
            // inside Init, so building the rejected candidates acquires no textures.
            return GameState.Choose(
              // Water planet
              PlanetVisualStrategy(new Vector3((0.314f), (0.51f), (0.706f)), new Vector3((0.737f), (0.56f), (0.56f)), new Vector3((0.96f), (0.87f), (0.702f))),
              // Arid planet
              PlanetVisualStrategy(new Vector3(1, 0.85f, 0.5f), new Vector3(0.65f, 0.4f, 0.2f), new Vector3(0.3f, 0.3f, 0.3f)),
              // Snow planet
              PlanetVisualStrategy(new Vector3(1.0f, 1.0f, 1.0f), new Vector3(0.3f, 0.3f, 0.6f), new Vector3(0.6f, 0.6f, 0.6f)),
              // Tropical planet
              PlanetVisualStrategy(new Vector3(0.04f, 0.55f, 0.08f), new Vector3(0.25f, 0.898f, 0.816f), new Vector3(0.7f, 0.7f, 0.884f)),
              // Aquatic planet
              PlanetVisualStrategy(new Vector3(0.6f, 0.5f, 0.5f), new Vector3(0.2f, 0.6f, 0.9f), new Vector3(0.8f, 0.8f, 0.6f)),
              // Balistic planet
              PlanetVisualStrategy(new Vector3(0.6f, 0.65f, 0.9f), new Vector3(0.25f, 0.88f, 0.816f), new Vector3(0.7f, 0.7f, 0.984f)),
              // Lush planet
              PlanetVisualStrategy(new Vector3(0.1f, 0.45f, 0.1f), new Vector3(0.2f, 0.65f, 0.05f), new Vector3(0.73f, 0.83f, 0.83f)),
              // Cold planet
              PlanetVisualStrategy(new Vector3(1.0f, 1.0f, 1.0f), new Vector3(1.0f, 1.0f, 1.0f), new Vector3(0.7f, 0.7f, 0.7f)
            )
            );
        }

        /// <summary>
        /// Same pattern as stage one, with a second palette of nine color triples.
        /// </summary>
        public static ParticleTypeVisual PlanetVisualStrategyStageTwo()
        {
            return GameState.Choose(
              // pink planets
              PlanetVisualStrategy(new Vector3((0.9f), (0.5f), (0.5f)), new Vector3((1f), (0.6f), (0.9f)), new Vector3((0.8f), (0.8f), (0.87f))),
              // blue water planets
              PlanetVisualStrategy(new Vector3((0.1f), (0.1f), 0.9f), new Vector3((0.1f), (0.55f), (0.1f)), new Vector3((0.63f), (0.63f), (0.93f))),
              // brown planets
              PlanetVisualStrategy(new Vector3((0.7f), (0.03f), (0.08f)), new Vector3((0.6f), (0.3f), (0.2f)), new Vector3((0.9f), (0.5f), (0.5f))),
              // champignon planets
              PlanetVisualStrategy(new Vector3((0.4f), (0.2f), (0.02f)), new Vector3((0.4f), (0.2f), (0.14f)), new Vector3((0.8f), (0.8f), (0.7f))),
              // alien green planets
              PlanetVisualStrategy(new Vector3(0.1f, 1.0f, 0.2f), new Vector3(0.4f, 0.9f, 0.1f), new Vector3(0.33f, 0.33f, 0.93f)),
              // deep purple planets
              PlanetVisualStrategy(new Vector3((0.45f), (0.3f), 0.9f), new Vector3((1f), (0.5f), (0.8f)), new Vector3((0.63f), (0.63f), (0.93f))),
              // deep blue planets
              PlanetVisualStrategy(new Vector3((0.1f), (0.1f), 0.9f), new Vector3((0.5f), (0.5f), (0.9f)), new Vector3((0.63f), (0.63f), (0.93f))),
              // yellow red grey planets
              PlanetVisualStrategy(new Vector3((0.2f), (1f), 0.9f), new Vector3((0.9f), (0.8f), (0.4f)), new Vector3((0.5f), (0.1f), (0.3f))),
              // yellow grey planets
              PlanetVisualStrategy(new Vector3((0.7f), (0.7f), 0.1f), new Vector3(1.0f, 1.0f, 1.0f), new Vector3(0.5f, 0.5f, 0.5f))
            );
        }

        /// <summary>
        /// Third palette of five triples, passed to Choose the same way.
        /// </summary>
        public static ParticleTypeVisual PlanetVisualStrategyStageThree()
        {
            return GameState.Choose(

              // red planets
              PlanetVisualStrategy(new Vector3((1.0f), (0.3f), (0.08f)), new Vector3((0.2f), (0), (0)), new Vector3((0.8f), (0.2f), (0.2f))),

                // blue dark planets
              PlanetVisualStrategy(new Vector3((0.2f), (0.34f), 0.6f), new Vector3((0.8f), (0.7f), (0.6f)), new Vector3((0.1f), (0.1f), (0.4f))),

              // black red planets
              PlanetVisualStrategy(new Vector3((0.08f), (0f), (0f)), new Vector3((0.4f), (0f), (0f)), new Vector3((0.6f), (0f), (0f))),

              // demons red planets
              PlanetVisualStrategy(new Vector3((0.3f), (0f), (0.02f)), new Vector3((0.8f), (0.2f), (0.14f)), new Vector3((0.5f), (0.0f), (0.04f))),

              // purple red planets
              PlanetVisualStrategy(new Vector3((0.3f), (0.02f), 0.6f), new Vector3((0.4f), (0f), (0.7f)), new Vector3((0.8f), (0.55f), (0.9f)))

            );
        }

        #endregion

        #region BlackHole

        /// <summary>
        /// Three black-hole layers, all starting at angle 0 and spinning in the negative direction.
        /// The dark-grey base spins at -8.5, and the white main and cloud layers at -0.9 and -0.6,
        /// so the base far outruns the others.
        /// </summary>
        public static ParticleTypeVisual BlackHoleVisualStrategy = new ParticleTypeVisual
        {
            Init = particle =>
            {
                particle.AddObject(Fragment.New(Techniques.BlackHoleBaseParticles.Acquire(), Color.DarkGray,
                        rotation: 0, rotationSpeed: -8.5f));
                particle.AddObject(Fragment.New(Techniques.BlackHoleMainParticles.Acquire(), Color.White,
                        rotation: 0, rotationSpeed: -0.9f));
                particle.AddObject(Fragment.New(Techniques.BlackHoleCloudsParticles.Acquire(), Color.White,
                        rotation: 0, rotationSpeed: -0.6f));
         
            },
            DrawSize = 2.2f,
            DrawMaxSize = 1
        };

        #endregion

        #region Explosion

        /// <summary>
        /// Used by ExplosionParticle.New; each Init call adds one fast-spinning solar-gas fragment.
        /// </summary>
        public static ParticleTypeVisual ExplosionVisualStrategy = new ParticleTypeVisual
        {
            Init = particle =>
            {
                // The red channel stays at 1, green comes from the value named orange in [0, 0.3],
                // and blue from the value named red in [0, 0.1], so tints range from pure red
                // toward orange.
                float red = GameState.RandRange(0.0f, 0.1f);
                float orange = GameState.RandRange(0.0f, 0.3f);

                // Spin speed is drawn from [-20, 20], a range far wider than any other recipe
                // here.
                particle.AddObject(Fragment.New(Techniques.SolarGasParticles.Acquire(), 
                    new Color(1f, orange, red, 1),
                    rotation: GameState.RandRange(0, (float)Math.PI * 2),
                    rotationSpeed:  GameState.RandRange(-20, 20)));
            },
            DrawSize = 1,
            DrawMaxSize = 1
        };
        #endregion

        #region SolarFlare

        /// <summary>
        /// Child object for star particles that keeps a list of flare fragments. It may add one
        /// flare per Update and drops each flare once Dead reports true. It has no position of its
        /// own.
        /// </summary>
        public class FlareGenerator : Framework.Widgets.Object
        {
            /// <summary>
            /// Owned flares; each is destroyed when it is removed or when the generator is
            /// destroyed.
            /// </summary>
            List<Fragment> Flares;
            /// <summary>
            /// Both accessors throw NotSupportedException, so any code that reads or moves this
            /// object's position fails.
            /// </summary>
            public Vector2 Position
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public FlareGenerator()
            {
                Flares = new List<Fragment>();
                // Flag set at construction; the flares are drawn explicitly in the Draw override.
                SetFlag(ObjectFlags.NoInternalDraw);

            }

            /// <summary>
            /// Destroys every flare still alive before the base teardown.
            /// </summary>
            public override void Destroy()
            {
                foreach (var flare in Flares)
                {
                    flare.Destroy();
                }
                base.Destroy();
            }

            /// <summary>
            /// base.Update runs first, then surviving flares are advanced and pruned, and finally a
            /// new flare may be added. A newly added flare is therefore not updated until the next
            /// call.
            /// </summary>
            public override void Update(float dt)
            {
                base.Update(dt);
                
                // A manual index keeps removal from skipping items: with [A, B, C] and A dead, A
                // is removed and i stays 0, so B is checked next.
                int i = 0;
                while (i < Flares.Count)
                {
                    // Each flare is updated before Dead is checked, so one that dies during this
                    // step is removed in the same pass.
                    Flares[i].Update(dt);

                    if (Flares[i].Dead())
                    {
                        Flares[i].Destroy();
                        Flares.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }

                // A spawn happens when the random draw in [0, 1] exceeds 0.93. The test runs once
                // per call regardless of dt, so the flare rate follows the update rate.
                if (GameState.RandRange(0f, 1f) > 0.93f)
                {
                    // A new flare starts at alpha 0 and pulses up to 0.8, with random scale
                    // between 0.1 and 0.3. Its offset and velocity each come from RandRadial
                    // scaled by 0.5.
                    var flare = Fragment.New(Techniques.SolarFlareParticles.Acquire(), Color.White,
                        rotation: GameState.RandRange(0, (float)Math.PI * 2),
                        rotationSpeed: GameState.RandRange(-0.1f,0.1f),
                        alpha: 0,
                        minAlpha: 0,
                        maxAlpha: 0.8f,
                        pulsateSpeed: 5,
                        position: 0.5f * GameState.RandRadial(),
                        velocity: 0.5f * GameState.RandRadial(),
                        scale: GameState.RandRange(0.1f, 0.3f),
                        scaleIncrement: 1.001f,
                        selfDestructRate: -1
                    );
                    Flares.Add(flare);
                }
            }

            /// <summary>
            /// Throws NotSupportedException; drawing goes through the Draw override.
            /// </summary>
            protected override void _Draw(GraphicsDevice device)
            {
                throw new NotSupportedException();
            }

            public override void Draw(IRender renderContext)
            {
                // Base drawing comes first, then every flare is drawn with the same, unchanged
                // render context.
                base.Draw(renderContext);

                foreach (var flare in Flares)
                {
                    flare.Draw(renderContext);
                }

            }
        }

        #endregion
    }

}
