/*
 * Builds this level as one sequence of zip links, each a stage of nested suites (rocks, clouds,
 * rings, holes, stars) arranged from small asteroids through planets and stars to a black hole.
 * Initialize passes the Cosmos iterator to a new Zipper stored on GameState and starts the first
 * asteroid music. Because Cosmos and the stage generators are iterators, each stage's random
 * layout is built only when the sequence is enumerated. Most generators grow a mass cursor
 * geometrically from a start to an end value using the rate from RepsToRate. Music changes and the
 * switch to the end-game mode are attached as callbacks to particular links or ThunkSuites.
 */
namespace Gravity
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;

    public class LevelTestGalaxy : Level
    {
        public LevelTestGalaxy()
        {
        }

        public override void Update()
        {
        }

        /// <summary>
        /// Returns a new Playertoid on every call, built from the same fixed arguments, so callers
        /// never share an instance.
        /// </summary>
        public override Playertoid GetPlayertoid()
        {
            return new Playertoid(
                1f / 100f,
                (float)Math.Sqrt(2),
                1f, 
                Vector2.Zero, 
                Vector2.Zero);
        }

        public override void Initialize()
        {
            // Calling Cosmos() here only creates the iterator. None of the stage bodies, and none
            // of their random draws, run until the Zipper enumerates it.
            GameState.Zipper = new Zipper(Cosmos());
            // Later music stages are started by the triggers attached inside
            // AsteroidDoubleCyclone, AsteroidClusterToPlanetRings, PlanetsToStars and
            // StarsToBlackHole.
            GameState.MusicScript.ToAsteroids0();
        }

        /// <summary>
        /// Opening stage. It yields exactly one cyclone link holding 60 scaled copies of a single
        /// asteroid RockSuite.
        /// </summary>
        IEnumerable<IZipLink> Level0()
        {
            List<Suite> suites = new List<Suite>();
            // All 60 entries wrap this one instance. Only the QuadraticRandRange scale factor,
            // between 0.3 and 1, differs between them.
            RockSuite rock = new RockSuite(0.0003183099f, ParticleTypeVisuals.AsteroidVisualStrategy);
            for (int i = 0; i < 60; i++)
            {
                suites.Add(new ScaleSuite(GameState.QuadraticRandRange(0.3f, 1f), rock));
            }
            yield return new CycloneZipLink(.05f, 0.03f, suites);
        }

        /// <summary>
        /// Returns the per-step growth factor r with start * r^reps = end. For example, start
        /// 0.003, end 0.03 and reps 20 give ratio 10 and r = 10^(1/20), about 1.122. Callers pass
        /// positive values with end above start, so r is above 1 and the cursor loops terminate.
        /// </summary>
        static float RepsToRate(float start, float end, int reps)
        {
            return (float)Math.Pow(end / start, 1.0f / reps);
        }

        /// <summary>
        /// Yields one single-cyclone link per mass step. Each link pairs an asteroid rock at the
        /// current mass with a cloud of half that mass.
        /// </summary>
        IEnumerable<IZipLink> AsteroidCyclone(float massCursor, float endCursor, int reps)
        {
            float rate = RepsToRate(massCursor, endCursor, reps);

            // The cursor takes the values start * r^k, so the loop yields about reps links. Float
            // rounding at the last step can add one more.
            while (massCursor < endCursor)
            {
                yield return LevelModules.Cyclone(
                    new RockSuite(massCursor, ParticleTypeVisuals.AsteroidVisualStrategy),
                    new CloudSuite(massCursor / 2f));

                // Grows geometrically, so with 0.003 to 0.03 the masses go 0.003, about 0.00337,
                // about 0.00378, and so on.
                massCursor = massCursor * rate;
            }
        }

        IEnumerable<IZipLink> AsteroidDoubleCyclone(float massCursor, float endCursor, int reps)
        {
            float rate = RepsToRate(massCursor, endCursor, reps);
            // Counts links from 1. Only links 6, 10, 15 and 19 get a music trigger; every other
            // link passes null. With reps 20 from Cosmos, all four are reached.
            int count = 0;

            while (massCursor < endCursor)
            {
                // The same rock instance is passed as both suites of the double cyclone.
                RockSuite rock = new RockSuite(massCursor, ParticleTypeVisuals.AsteroidVisualStrategy);
                Action trigger = null;
                count++;
                if (count == 6)
                {
                    trigger = () =>
                    {
                        GameState.MusicScript.ToAsteroids1();
                    };
                }
                if (count == 10)
                {
                    trigger = () =>
                    {
                        GameState.MusicScript.ToAsteroids2();
                    };
                }
                if (count == 15)
                {
                    trigger = () =>
                    {
                        GameState.MusicScript.ToAsteroids3();
                    };
                }
                if (count == 19)
                {
                    trigger = () =>
                    {
                        GameState.MusicScript.ToAsteroids4();
                    };
                }
                yield return LevelModules.DoubleCyclone(rock, rock, 8, 10, trigger);

                massCursor = massCursor * rate;
            }
        }

        /// <summary>
        /// Yields two links that bridge the asteroid stages into planet rings. The planet centres
        /// carry a shared trigger.
        /// </summary>
        IEnumerable<IZipLink> AsteroidClusterToPlanetRings(float massCursor)
        {
            // The % 8 keeps the hole index in 0..7, whichever bound RandRange includes.
            int holedex = GameState.RandRange(0, 8) % 8;

            RockSuite main = new RockSuite(massCursor, ParticleTypeVisuals.PlanetVisualStrategyStageOne());
            RockSuite rock = new RockSuite(massCursor, ParticleTypeVisuals.AsteroidVisualStrategy);

            // The closure captures counter, so every ThunkSuite given this trigger shares one
            // count. This includes the first link's centre and all eight nested centres in the
            // second link. ToPlanets runs only on the second invocation, and later invocations do
            // nothing.
            int counter = 0;
            Action trigger = () =>
            {
                counter++;
                if (counter == 2)
                {
                    GameState.MusicScript.ToPlanets();
                }
            };
            ThunkSuite t = new ThunkSuite(main, trigger);
            yield return LevelModules.RingEmbeddedSatellites(t, rock, rock, rock, holedex,
                new HoleSuite(rock.Mass / (float)Math.PI));

            // Picks a new hole slot for the second link's outer ring of eight.
            holedex = GameState.RandRange(2, 6) % 8;
            List<Suite> rs = new List<Suite>();
            for (int i = 0; i < 8; i++)
            {
                List<Suite> innerRocks = new List<Suite>();
                for (int j = 0; j < 20; j++)
                {
                    innerRocks.Add(new ScaleSuite(GameState.QuadraticRandRange(0.1f, 0.9f), rock));
                }
                // Built even for the hole slot, because that slot's HoleSuite takes its mass from
                // s.Mass.
                Suite s = new ScaleSuite(
                    GameState.QuadraticRandRange(0.6f, 0.85f), 
                    new ThunkSuite(new RingSuite(0.2f, 0.1f, 
                        new ThunkSuite(new RockSuite(massCursor, ParticleTypeVisuals.PlanetVisualStrategyStageOne()), trigger), 
                        innerRocks)));
                // Exactly one of the eight outer slots becomes a hole. The other seven get a
                // further random scale between 0.6 and 1.0.
                if (i == holedex)
                {
                    rs.Add(new HoleSuite(s.Mass / (float)Math.PI));
                }
                else
                {
                    rs.Add(new ScaleSuite(GameState.RandRange(0.6f, 1.0f), s));
                }
            }
            yield return new SuiteZipLink(new RingSuite(0.1f, 0.3f, 
                new RockSuite(massCursor, ParticleTypeVisuals.PlanetVisualStrategyStageOne()), 
                rs),
                RingSuite.RingGalaxyTolerance(0.22500001f, 0.3f, 8));
        }

        /// <summary>
        /// Yields roughly reps ring-galaxy links with planet visuals. Each link is either a
        /// single-order ring (eight sub-rings of rocks) or a double-order ring (eight rings of six
        /// sub-rings).
        /// </summary>
        IEnumerable<IZipLink> PlanetRings(float massCursor, float endCursor, int reps)
        {
            float rate = RepsToRate(massCursor, endCursor, reps);
            int holedex = 0;
            int count = 0;
            
            bool first = true;
            while (massCursor < endCursor)
            {
                // The hole slot moves 2 to 6 places per link, modulo 8. For example: 0, then +3
                // gives 3, then +5 gives 8 % 8 = 0.
                holedex = (holedex + GameState.RandRange(2, 6)) % 8;

                // Held as a Func so every RockSuite gets its own freshly created visual rather
                // than a shared one.
                Func<ParticleTypeVisual> ptvStrategy;
                // Float division splits the stages. With reps 13, counts 0 to 6 (below 6.5) use
                // stage-one visuals and the rest use stage two.
                if (count < reps / 2f)
                {
                    ptvStrategy = () => ParticleTypeVisuals.PlanetVisualStrategyStageOne();
                }
                else
                {
                    ptvStrategy = () => ParticleTypeVisuals.PlanetVisualStrategyStageTwo();
                }
                count++;

                var ra = GameState.RandRange(0f, 1f);
                // The first link, and any link right after a double-order one, is always
                // single-order. Otherwise a link is single-order 80% of the time. As a result, two
                // double-order links never come back to back.
                if (first || ra < 0.8f)
                {
                    List<Suite> rs = new List<Suite>();
                    for (int i = 0; i < 8; i++)
                    {
                        List<Suite> innerRocks = new List<Suite>();
                        Suite s = new ScaleSuite(GameState.QuadraticRandRange(0.7f, 0.9f), new RockSuite(massCursor, ptvStrategy()));

                        Suite inn = new ScaleSuite(GameState.QuadraticRandRange(0.7f, 0.9f), new RockSuite(massCursor, ptvStrategy()));
                        // The 20 inner rocks are scaled copies of the one shared inn suite.
                        for (int j = 0; j < 20; j++)
                        {
                            innerRocks.Add(new ScaleSuite(GameState.QuadraticRandRange(0.05f, 0.9f), inn));
                        }
                        Suite inner = new ScaleSuite(GameState.QuadraticRandRange(0.6f, 0.85f),
                            new ThunkSuite(new RingSuite(0.2f, 0.1f, s, innerRocks)));
                        // The hole's mass comes from the slot it replaces, so inner is built even
                        // when i equals holedex.
                        if (i == holedex)
                        {
                            rs.Add(new HoleSuite(inner.Mass / (float)Math.PI));
                        }
                        else
                        {
                            rs.Add(new ScaleSuite(GameState.RandRange(0.5f, 1.0f), inner));
                        }
                    }
                    Suite main = new ScaleSuite(GameState.QuadraticRandRange(0.7f, 0.9f), new RockSuite(massCursor, ptvStrategy()));
                    yield return new SuiteZipLink(new RingSuite(0.1f, 0.3f, main, rs),
                        RingSuite.RingGalaxyTolerance(0.22500001f, 0.3f, 8));
                    first = false;
                }
                else
                {
                    // double order
                    List<Suite> rs = new List<Suite>();
                    for (int i = 0; i < 8; i++)
                    {
                        List<Suite> ring = new List<Suite>();
                        // rs0 and rs1 persist across the j and k loops. Each draw replaces them
                        // with only 20% probability, so neighbouring satellites often share one
                        // rock instance.
                        Suite rs0 = new ScaleSuite(GameState.QuadraticRandRange(0.7f, 0.9f), new RockSuite(massCursor, ptvStrategy()));
                        Suite main = new ScaleSuite(GameState.QuadraticRandRange(0.7f, 0.9f), new RockSuite(massCursor, ptvStrategy()));
                        Suite rs1 = new ScaleSuite(GameState.QuadraticRandRange(0.7f, 0.9f), new RockSuite(massCursor, ptvStrategy()));

                        for (int j = 0; j < 6; j++)
                        {
                            List<Suite> innerRs = new List<Suite>();
                            // Each of the six sub-rings gets between three and six satellites, as
                            // bounded by RandRange.
                            int innerCount = GameState.RandRange(3, 6);
                            for (int k = 0; k < innerCount; k++)
                            {
                                if (GameState.RandRange(0f, 1f) < 0.2f)
                                {
                                    rs1 = new ScaleSuite(GameState.QuadraticRandRange(0.7f, 0.9f), new RockSuite(massCursor, ptvStrategy()));
                                }
                                innerRs.Add(new ScaleSuite(GameState.QuadraticRandRange(0.5f, 0.9f), rs1));
                            }
                            if (GameState.RandRange(0f, 1f) < 0.2f)
                            {
                                rs0 = new ScaleSuite(GameState.QuadraticRandRange(0.7f, 0.9f), new RockSuite(massCursor, ptvStrategy()));
                            }
                            ring.Add(new ScaleSuite(GameState.QuadraticRandRange(0.4f, 0.9f),
                                new ThunkSuite(new RingSuite(0.25f, 0.28f, rs0, innerRs))));
                        }
                        Suite s = new ScaleSuite(GameState.QuadraticRandRange(0.4f, 0.95f),
                            new ThunkSuite(new RingSuite(0.2f, 0.37f, main, ring)));
                        if (i == holedex)
                        {
                            rs.Add(new HoleSuite(s.Mass / (float)Math.PI));
                        }
                        else
                        {
                            rs.Add(new ScaleSuite(GameState.RandRange(0.6f, 1.0f), s));
                        }
                    }
                    Suite bigSuite = new ScaleSuite(GameState.QuadraticRandRange(0.7f, 0.9f), new RockSuite(massCursor, ptvStrategy()));
                    // Uses a larger inner radius and tolerance than the single-order branch to fit
                    // the extra ring level.
                    yield return new SuiteZipLink(new RingSuite(0.18f, 0.3f, bigSuite, rs),
                        RingSuite.RingGalaxyTolerance(0.285f, 0.3f, 8));
                    first = true;
                }

                massCursor = massCursor * rate;
            }
        }

        /// <summary>
        /// Yields an opening cyclone at the starting mass with a lighter cloud (mass / 40) and
        /// extra arguments. The loop then yields about reps more links, the first of them at that
        /// same starting mass.
        /// </summary>
        IEnumerable<IZipLink> PlanetCyclone(float massCursor, float endCursor, int reps)
        {
            float rate = RepsToRate(massCursor, endCursor, reps);

            yield return LevelModules.Cyclone(
                new RockSuite(massCursor, ParticleTypeVisuals.PlanetVisualStrategyStageThree()),
                new CloudSuite(massCursor / 40f),
                .9f, 20, 2);

            while (massCursor < endCursor)
            {
                yield return LevelModules.Cyclone(
                    new RockSuite(massCursor, ParticleTypeVisuals.PlanetVisualStrategyStageThree()),
                    new CloudSuite(massCursor / 49f));

                massCursor = massCursor * rate;
            }
        }

        /// <summary>
        /// Unlike the asteroid version, each link gets two separate RockSuite instances and no
        /// trigger.
        /// </summary>
        IEnumerable<IZipLink> PlanetDoubleCyclone(float massCursor, float endCursor, int reps)
        {
            float rate = RepsToRate(massCursor, endCursor, reps);

            while (massCursor < endCursor)
            {
                yield return LevelModules.DoubleCyclone(
                    new RockSuite(massCursor, ParticleTypeVisuals.PlanetVisualStrategyStageThree()),
                    new RockSuite(massCursor, ParticleTypeVisuals.PlanetVisualStrategyStageThree()),
                    7, 7, null);

                massCursor = massCursor * rate;
            }
        }

        /// <summary>
        /// Each link is a Spiros layout of one shared asteroid rock. The hole slot advances 3 to 5
        /// places per link, modulo 8.
        /// </summary>
        IEnumerable<IZipLink> AsteroidClusters(float massCursor, float endCursor, int reps)
        {
            float rate = RepsToRate(massCursor, endCursor, reps);
            int holedex = 0;
            while (massCursor < endCursor)
            {
                holedex = (holedex + GameState.RandRange(3, 5)) % 8;
                RockSuite rock = new RockSuite(massCursor, ParticleTypeVisuals.AsteroidVisualStrategy);
                yield return LevelModules.Spiros(rock, rock, holedex);

                massCursor = massCursor * rate;
            }
        }

        /// <summary>
        /// Yields a single link: a star centre ringed by eight slots. One slot is a hole; each of
        /// the others is the same nested planet-ring suite.
        /// </summary>
        IEnumerable<IZipLink> PlanetsToStars(float massCursor)
        {
            int holedex = GameState.RandRange(0, 7);
            // The star gets a quarter of massCursor. Its ThunkSuite callback switches the music to
            // the star stage.
            ThunkSuite mainStar = new ThunkSuite(new StarSuite(massCursor / 4f), () => 
            {
                GameState.MusicScript.ToStars();
            });
            ScaleSuite thirdPlanet = new ScaleSuite(0.5f, new RockSuite(massCursor, ParticleTypeVisuals.PlanetVisualStrategyStageThree()));
            ScaleSuite ringCenter = new ScaleSuite(0.5f, new RockSuite(massCursor, ParticleTypeVisuals.PlanetVisualStrategyStageThree()));
            ScaleSuite satellites = new ScaleSuite(0.75f, new RockSuite(massCursor, ParticleTypeVisuals.PlanetVisualStrategyStageThree()));
            ScaleSuite holeSuite = new ScaleSuite(0.5f, new HoleSuite(massCursor));
            List<Suite> rings = new List<Suite>();
            List<Suite> rings1 = new List<Suite>();
            // Six sub-rings, each with three to six copies of the shared satellites suite around
            // the shared ringCenter.
            for (int j = 0; j < 6; j++)
            {
                List<Suite> vert = new List<Suite>();
                int count = GameState.RandRange(3, 6);
                for (int i = 0; i < count; i++)
                {
                    vert.Add(satellites);
                }
                rings1.Add(new ThunkSuite (new RingSuite(0.2f, 0.2f, ringCenter, vert)));
            }
            ThunkSuite r1 = new ThunkSuite( new ScaleSuite(0.75f, new RingSuite(0.1f, 0.3f, 
                thirdPlanet,
                rings1)));
            // All non-hole slots reference the same r1 instance.
            for (int i = 0; i < 8; i++)
            {
                if (i == holedex)
                {
                    rings.Add(holeSuite);
                }
                else
                {
                    rings.Add(r1);
                }
            }
            yield return new SuiteZipLink(new RingSuite(.25f, 0.3f, mainStar, rings));
        }

        /// <summary>
        /// The ring list and its star are built once, before the loop, from the starting mass. Each
        /// iteration yields a new SuiteZipLink over those same objects.
        /// </summary>
        IEnumerable<IZipLink> StarRings(float massCursor, float endCursor, int reps)
        {
            float rate = RepsToRate(massCursor, endCursor, reps);
            List<Suite> rs = new List<Suite>();
            // The list holds one hole of mass / 16 followed by six references to mainS.
            rs.Add(new HoleSuite(massCursor / 16f));
            ScaleSuite mainS = new ScaleSuite(0.6f, new ThunkSuite(new StarSuite(massCursor)));

            for (int j = 0; j < 6; j++)
            {
                rs.Add(mainS);
            }
            while (massCursor < endCursor)
            {
                // The tolerance is computed for an inner radius of 0.1 * 0.6 = 0.06 and seven
                // members, then halved.
                yield return new SuiteZipLink(new RingSuite(0.2f, 0.1f, mainS, rs),
                    RingSuite.RingGalaxyTolerance(0.1f * 0.6f, 0.1f, 7) * 0.5f);
                massCursor = massCursor * rate;
            }
        }

        /// <summary>
        /// The opening link is a tighter cyclone (.26, 0.2) of three scaled copies of one star.
        /// Each loop step then yields a wider cyclone (.75, .25) of three copies of a new star at
        /// the current mass.
        /// </summary>
        IEnumerable<IZipLink> StarFoundry(float massCursor, float endCursor, int reps)
        {
            float rate = RepsToRate(massCursor, endCursor, reps);

            List<Suite> suites = new List<Suite>();
            StarSuite s = new StarSuite(massCursor);
            for (int i = 0; i < 3; i++)
            {
                // Scale factors are drawn between 0.118 and 0.282, so each copy has a different
                // size from the same StarSuite.
                suites.Add(new ScaleSuite(GameState.QuadraticRandRange(0.118f, 0.282f), s));
            }
            yield return new CycloneZipLink(.26f, 0.2f, suites);

            while (massCursor < endCursor)
            {
                List<Suite> stars = new List<Suite>();
                StarSuite star = new StarSuite(massCursor);
                for (int i = 0; i < 3; i++)
                {
                    stars.Add(new ScaleSuite(GameState.QuadraticRandRange(0.118f, 0.282f), star));
                }
                yield return new CycloneZipLink(.75f, .25f, stars);

                massCursor = massCursor * rate;
            }
        }

        /// <summary>
        /// Final stage. It yields one link whose centre uses black-hole visuals at a quarter of
        /// massCursor. Its callback switches the game to EndGameMode and starts the credits music.
        /// </summary>
        IEnumerable<IZipLink> StarsToBlackHole(float massCursor)
        {
            // Chooses which of the four outer slots becomes a hole.
            int holedex = GameState.RandRange(0, 3);
            ThunkSuite mainStar = new ThunkSuite(new RockSuite(massCursor / 4f, ParticleTypeVisuals.BlackHoleVisualStrategy), () =>
            {
                MainGame.Instance.CurrentMode = new EndGameMode();
                GameState.MusicScript.ToCredits();
            });
            StarSuite thirdPlanet = new StarSuite(massCursor);
            StarSuite ringCenter = new StarSuite(massCursor);
            StarSuite satellites = new StarSuite(massCursor);
            HoleSuite holeSuite = new HoleSuite(massCursor);
            List<Suite> rings = new List<Suite>();
            List<Suite> rings1 = new List<Suite>();
            // Two sub-rings, each with one to three references to the shared satellites star
            // around the shared ringCenter.
            for (int j = 0; j < 2; j++)
            {
                List<Suite> vert = new List<Suite>();
                int count = GameState.RandRange(1, 3);
                for (int i = 0; i < count; i++)
                {
                    vert.Add(satellites);
                }
                rings1.Add(new ThunkSuite(new RingSuite(0.2f, 0.2f, ringCenter, vert)));
            }
            // Every non-hole outer slot reuses this one r1 instance.
            ThunkSuite r1 = new ThunkSuite(new ScaleSuite(0.75f, new RingSuite(0.1f, 0.3f,
                ringCenter,
                rings1)));
            for (int i = 0; i < 4; i++)
            {
                if (i == holedex)
                {
                    rings.Add(holeSuite);
                }
                else
                {
                    rings.Add(r1);
                }
            }
            yield return new SuiteZipLink(new RingSuite(.125f, 0.3f, mainStar, rings));
        }

        /// <summary>
        /// Chains the stages in a fixed order by forwarding each generator's links. Mass ranges
        /// mostly continue from one stage to the next, but PlanetRings restarts at 0.04 after the
        /// double cyclones reach 0.06. PlanetDoubleCyclone also repeats the 0.5 to 0.7 range.
        /// </summary>
        IEnumerable<IZipLink> Cosmos()
        {
            foreach (var link in Level0())
            {
                yield return link;
            }

            // Asteroid Cyclone
            foreach (var link in AsteroidCyclone(0.003f, 0.03f, 20))
            {
                yield return link;
            }

            // Asteroid Double Cyclone
            foreach (var link in AsteroidDoubleCyclone(0.03f, 0.06f, 20))
            {
                yield return link;
            }

            // Single-draw rings with planets
            foreach (var link in AsteroidClusterToPlanetRings(0.04f))
            {
                yield return link;
            }

            // Planet rings
            foreach (var link in PlanetRings(0.04f, 0.20f, 13))
            {
                yield return link;
            }

            // Cyclone
            yield return LevelModules.Cyclone(
                new RockSuite(0.32f, ParticleTypeVisuals.PlanetVisualStrategyStageThree()),
                new CloudSuite(0.08f),
                .9f, 15, 2);

            // Planet cyclones
            foreach (var link in PlanetCyclone(0.32f, 0.7f, 20))
            {
                yield return link;
            }

            // Planet double cyclone
            foreach (var link in PlanetDoubleCyclone(0.5f, 0.7f, 20))
            {
                yield return link;
            }

            // Planet ring to star
            foreach (var link in PlanetsToStars(0.7f))
            {
                yield return link;
            }

            // Star foundry
            foreach (var link in StarFoundry(1f, 3f, 20))
            {
                yield return link;
            }

            // Star to black hole
            foreach (var link in StarsToBlackHole(3f))
            {
                yield return link;
            }

        }
    }
}
