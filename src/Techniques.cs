/*
 * Keeps one TechniquePool per particle look and draws them all in a fixed order each frame. Each
 * pool is built around a static setter below that only assigns a texture to the renderer. Init
 * must run before Draw, since Draw walks the list that Init builds, while Clear tolerates a
 * missing list. Draw hands the pools to the renderer in list order, so the order written in Init
 * is the drawing order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Framework.Graphics;

namespace Gravity
{
    public class Techniques
    {
        /// <summary>
        /// Null until Init runs; its order decides which pools are drawn first.
        /// </summary>
        static System.Collections.Generic.List<TechniquePool> techniques;

        /// <summary>
        /// Static field initializers run before any static member is used, so every pool exists by
        /// the time Init lists them.
        /// </summary>
        public static TechniquePool PlayertoidBaseParticles = new TechniquePool(PlayertoidBase);
        public static TechniquePool PlayertoidHeartParticles = new TechniquePool(PlayertoidHeart);
        public static TechniquePool PlayertoidHeartGlowParticles = new TechniquePool(PlayertoidHeartGlow);
        public static TechniquePool PlayertoidChassisParticles = new TechniquePool(PlayertoidChassis);
        public static TechniquePool PlayertoidGlowParticles = new TechniquePool(PlayertoidGlow);
        public static TechniquePool PlayertoidHeatParticles = new TechniquePool(PlayertoidHeat);
        public static TechniquePool CloudParticles = new TechniquePool(CloudParticle);
        public static TechniquePool AsteroidParticles = new TechniquePool(Asteroids);
        public static TechniquePool AsteroidParticles2 = new TechniquePool(Asteroids2);
        public static TechniquePool AsteroidParticles3 = new TechniquePool(Asteroids3);
        public static TechniquePool AsteroidParticles4 = new TechniquePool(Asteroids4);
        public static TechniquePool PlanetBaseParticles = new TechniquePool(PlanetBase);
        public static TechniquePool PlanetClouds1Particles = new TechniquePool(PlanetDarkClouds);
        public static TechniquePool PlanetClouds2Particles = new TechniquePool(PlanetLightClouds);
        public static TechniquePool PlanetShadowParticles = new TechniquePool(PlanetShadow);
        public static TechniquePool StarGlowParticles = new TechniquePool(StarGlow);
        public static TechniquePool StarBaseParticles = new TechniquePool(StarBase);
        public static TechniquePool StarPlasmaParticles = new TechniquePool(StarPlasma);
        public static TechniquePool StarDarkSpotsParticles = new TechniquePool(StarDarkSpots);
        public static TechniquePool StarGlowSpotsParticles = new TechniquePool(StarGlowSpots);
        public static TechniquePool StarAccents1Particles = new TechniquePool(StarAccents1);
        public static TechniquePool StarAccents2Particles = new TechniquePool(StarAccents2);
        public static TechniquePool StarSpot1Particles = new TechniquePool(StarSpot1);
        public static TechniquePool StarSpot2Particles = new TechniquePool(StarSpot2);
        public static TechniquePool StarSpot3Particles = new TechniquePool(StarSpot3);
        public static TechniquePool StarBrightSpotsParticles = new TechniquePool(StarBrightSpots);
        public static TechniquePool SolarFlareParticles = new TechniquePool(SolarFlare);
        public static TechniquePool SolarGasParticles = new TechniquePool(SolarGas);
        public static TechniquePool BlackHoleBaseParticles = new TechniquePool(BlackHoleBase);
        public static TechniquePool BlackHoleMainParticles = new TechniquePool(BlackHoleMain);
        public static TechniquePool BlackHoleCloudsParticles = new TechniquePool(BlackHoleClouds);

        public static void Draw(IRender renderer)
        {
            foreach (TechniquePool technique in techniques)
            {
                // The technique is applied before each pool's own Draw is handed over, once per
                // pool per frame.
                technique.ApplyTechnique(renderer);
                renderer.Draw(technique.Draw);
            }
        }

        public static void Clear()
        {
            if (techniques != null)
            {
                // Init lists all 31 declared pools, so Clear reaches each of them once Init has
                // run.
                foreach (TechniquePool techniquePool in techniques)
                {
                    techniquePool.Clear();
                }
            }
        }

        public static void Init()
        {
            // This order is the order in which pools are drawn: the player base first, then the
            // cloud, black hole, asteroid, planet and star layers, then the remaining player
            // layers, with solar flare and solar gas last.
            techniques = new System.Collections.Generic.List<TechniquePool>(
                new TechniquePool[]{
                    PlayertoidBaseParticles,
                    CloudParticles,
                    BlackHoleBaseParticles,
                    BlackHoleMainParticles,
                    BlackHoleCloudsParticles,
                    AsteroidParticles,
                    AsteroidParticles2,
                    AsteroidParticles3,
                    AsteroidParticles4,
                    PlanetBaseParticles,
                    PlanetClouds1Particles,
                    PlanetClouds2Particles,
                    PlanetShadowParticles,
                    StarGlowParticles,
                    StarBaseParticles,
                    StarPlasmaParticles,
                    StarDarkSpotsParticles,
                    StarGlowSpotsParticles,
                    StarAccents1Particles,
                    StarAccents2Particles,
                    StarSpot1Particles,
                    StarSpot2Particles,
                    StarSpot3Particles,
                    StarBrightSpotsParticles,
                    PlayertoidHeartParticles,
                    PlayertoidHeartGlowParticles,
                    PlayertoidChassisParticles,
                    PlayertoidGlowParticles,
                    PlayertoidHeatParticles,
                    SolarFlareParticles,
                    SolarGasParticles,
                });
        }

        static void WhiteParticle(IRender renderer)
        {
            renderer.Texture = Textures.FadeCircle;
        }

        /// <summary>
        /// Backs the first pool in Init, drawn ahead of every other layer.
        /// </summary>
        static void PlayertoidBase(IRender renderer)
        {
            renderer.Texture = Textures.PlayertoidBase;
        }

        /// <summary>
        /// The heart pools follow all the star layers in Init, so they are handed to the renderer
        /// after them.
        /// </summary>
        static void PlayertoidHeart(IRender renderer)
        {
            renderer.Texture = Textures.PlayertoidHeart;
        }

        static void PlayertoidHeartGlow(IRender renderer)
        {
            renderer.Texture = Textures.PlayertoidHeartGlow;
        }

        static void PlayertoidChassis(IRender renderer)
        {
            renderer.Texture = Textures.PlayertoidChassis;
        }

        /// <summary>
        /// Uses the EngineGlow texture; its pool is drawn between the chassis and heat layers.
        /// </summary>
        static void PlayertoidGlow(IRender renderer)
        {
            renderer.Texture = Textures.EngineGlow;
        }

        /// <summary>
        /// Shares the StarBase texture with the star base pool but is drawn from its own pool,
        /// after the chassis and glow layers.
        /// </summary>
        static void PlayertoidHeat(IRender renderer)
        {
            renderer.Texture = Textures.StarBase;
        }

        /// <summary>
        /// Backs the second pool in Init, drawn right after the player base.
        /// </summary>
        static void CloudParticle(IRender renderer)
        {
            renderer.Texture = Textures.Cloud;
        }

        /// <summary>
        /// The four asteroid setters differ only in texture, and each backs its own pool, drawn
        /// sixth to ninth.
        /// </summary>
        static void Asteroids(IRender renderer)
        {
            renderer.Texture = Textures.Asteroid1;
        }

        static void Asteroids2(IRender renderer)
        {
            renderer.Texture = Textures.Asteroid2;
        }

        static void Asteroids3(IRender renderer)
        {
            renderer.Texture = Textures.Asteroid3;
        }

        static void Asteroids4(IRender renderer)
        {
            renderer.Texture = Textures.Asteroid4;
        }

        /// <summary>
        /// The planet pools come after the asteroids in this order: base, dark clouds, light
        /// clouds, then shadow.
        /// </summary>
        static void PlanetBase(IRender renderer)
        {
            renderer.Texture = Textures.PlanetBase;
        }

        /// <summary>
        /// The dark and light cloud setters map to the PlanetClouds1 and PlanetClouds2 textures.
        /// </summary>
        static void PlanetDarkClouds(IRender renderer)
        {
            renderer.Texture = Textures.PlanetClouds1;
        }

        static void PlanetLightClouds(IRender renderer)
        {
            renderer.Texture = Textures.PlanetClouds2;
        }

        static void PlanetShadow(IRender renderer)
        {
            renderer.Texture = Textures.PlanetShadow;
        }

        /// <summary>
        /// Uses the StarWisp texture and backs the last pool in Init.
        /// </summary>
        static void SolarGas(IRender renderer)
        {
            renderer.Texture = Textures.StarWisp;
        }

        /// <summary>
        /// The star layers are drawn from glow through bright spots, in the order listed in Init,
        /// right after the planet shadow.
        /// </summary>
        static void StarGlow(IRender renderer)
        {
            renderer.Texture = Textures.StarGlow;
        }

        static void StarBase(IRender renderer)
        {
            renderer.Texture = Textures.StarBase;
        }

        static void StarPlasma(IRender renderer)
        {
            renderer.Texture = Textures.StarPlasma;
        }

        static void StarDarkSpots(IRender renderer)
        {
            renderer.Texture = Textures.StarDarkSpots;
        }

        static void StarGlowSpots(IRender renderer)
        {
            renderer.Texture = Textures.StarGlowSpots;
        }

        static void StarAccents1(IRender renderer)
        {
            renderer.Texture = Textures.StarAccents1;
        }

        static void StarAccents2(IRender renderer)
        {
            renderer.Texture = Textures.StarAccents2;
        }

        /// <summary>
        /// The three spot setters differ only in texture and are drawn in numeric order.
        /// </summary>
        static void StarSpot1(IRender renderer)
        {
            renderer.Texture = Textures.StarSpot1;
        }

        static void StarSpot2(IRender renderer)
        {
            renderer.Texture = Textures.StarSpot2;
        }

        static void StarSpot3(IRender renderer)
        {
            renderer.Texture = Textures.StarSpot3;
        }

        static void StarBrightSpots(IRender renderer)
        {
            renderer.Texture = Textures.StarBrightSpots;
        }

        /// <summary>
        /// Uses the Flare texture and is drawn second to last, just before the solar gas.
        /// </summary>
        static void SolarFlare(IRender renderer)
        {
            renderer.Texture = Textures.Flare;
        }

        /// <summary>
        /// The black hole setters back the pools drawn third to fifth, right after the cloud pool.
        /// </summary>
        static void BlackHoleBase(IRender renderer)
        {
            renderer.Texture = Textures.BlackHoleBase;
        }

        static void BlackHoleMain(IRender renderer)
        {
            renderer.Texture = Textures.BlackHoleMain;
        }

        static void BlackHoleClouds(IRender renderer)
        {
            renderer.Texture = Textures.BlackHoleClouds;
        }
    }
}
