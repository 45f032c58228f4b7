/*
 * Holds every game texture as a static field that the rest of the game reads directly, filled in
 * one pass by Load from a content manager. Each asset name is built by joining the texture root, a
 * per-category folder prefix and a file name, with backslash separators. Load must run before
 * anything draws, since every field stays null until then. The fields are shared global state, so
 * a second call simply reassigns them all.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
namespace Gravity
{
    class Textures
    {
        /// <summary>
        /// Root prefix for every asset, relative to the content manager's root directory; a
        /// category prefix is appended to it, so the root, "Star\" and "star_1" together name the
        /// asset Graphics\Textures\Star\star_1.
        /// </summary>
        private static String txtr = "Graphics\\Textures\\";
        /// <summary>
        /// Category folder prefixes each end in a backslash so a file name can follow directly;
        /// without it, folder and file would run together into one wrong name.
        /// </summary>
        private static String ast = "Asteroid\\";
        private static String bh = "BlackHole\\";
        private static String cld = "Cloud\\";
        private static String dbg = "Debug\\";
        private static String neb = "Nebula\\";
        private static String plt = "Planet\\";
        private static String ply = "Playertoid\\";
        private static String sta = "Star\\";
        private static String tit = "Titles\\";

        /// <summary>
        /// Loaded from the Debug folder, unlike the other textures.
        /// </summary>
        public static Texture2D FadeCircle;
        /// <summary>
        /// The three starfields load from the Nebula folder along with the Background fields, not
        /// from a folder of their own.
        /// </summary>
        public static Texture2D Starfield;
        public static Texture2D Starfield2;
        public static Texture2D Starfield3;
        public static Texture2D BackgroundSmoothNebula;
        public static Texture2D BackgroundRoughNebula;
        public static Texture2D BackgroundWisps;
        public static Texture2D BackgroundVeins;
        public static Texture2D BackgroundGalaxy;
        public static Texture2D BackgroundStars;
        public static Texture2D BackgroundVortex;
        /// <summary>
        /// Title, pause, game over, credits and control map images all come from the Titles folder.
        /// </summary>
        public static Texture2D TitleScreen;
        public static Texture2D PressStart;
        public static Texture2D PauseButton;
        public static Texture2D GameOver;
        public static Texture2D Hubris;
        public static Texture2D CreditsDirected;
        public static Texture2D CreditsLeadEngineer;
        public static Texture2D CreditsMusic;
        public static Texture2D CreditsParticles;
        public static Texture2D CreditsSoundFx;
        public static Texture2D CreditsBackgrounds;
        public static Texture2D CreditsEnd;
        public static Texture2D ControllerMap;
        public static Texture2D MouseMap;
        /// <summary>
        /// These four load from player_1 to player_4, but PlayertoidChassis takes player_3 and
        /// PlayertoidHeartGlow takes player_4, so declaration order does not match the asset
        /// numbers.
        /// </summary>
        public static Texture2D PlayertoidBase;
        public static Texture2D PlayertoidHeart;
        public static Texture2D PlayertoidHeartGlow;
        public static Texture2D PlayertoidChassis;
        /// <summary>
        /// The engine glow and wisp also load from the Playertoid folder.
        /// </summary>
        public static Texture2D EngineGlow;
        public static Texture2D EngineWisp;
        public static Texture2D Cloud;
        public static Texture2D Asteroid1;
        public static Texture2D Asteroid2;
        public static Texture2D Asteroid3;
        public static Texture2D Asteroid4;
        /// <summary>
        /// PlanetClouds2 loads planet_4 and PlanetShadow loads planet_3, so the numbers do not
        /// follow declaration order.
        /// </summary>
        public static Texture2D PlanetBase;
        public static Texture2D PlanetClouds1;
        public static Texture2D PlanetClouds2;
        public static Texture2D PlanetShadow;
        /// <summary>
        /// Star textures map to star_1 through star_11 in declaration order; Flare and StarWisp are
        /// named files in the same Star folder.
        /// </summary>
        public static Texture2D StarGlow;
        public static Texture2D StarBase;
        public static Texture2D StarPlasma;
        public static Texture2D StarDarkSpots;
        public static Texture2D StarGlowSpots;
        public static Texture2D StarAccents1;
        public static Texture2D StarAccents2;
        public static Texture2D StarSpot1;
        public static Texture2D StarSpot2;
        public static Texture2D StarSpot3;
        public static Texture2D StarBrightSpots;
        public static Texture2D Flare;
        public static Texture2D StarWisp;
        /// <summary>
        /// The black hole textures take blackhole_1 to blackhole_3 in declaration order.
        /// </summary>
        public static Texture2D BlackHoleBase;
        public static Texture2D BlackHoleMain;
        public static Texture2D BlackHoleClouds;

        /// <summary>
        /// Takes the game's content manager and assigns every texture field in one pass.
        /// ContentManager.Load caches by asset name, so calling this again with the same manager
        /// hands back the same Texture2D objects, while a different manager loads fresh ones. A
        /// missing asset throws, leaving fields assigned before the failing line set and later ones
        /// unchanged.
        /// </summary>
        public static void Load(ContentManager Content)
        {
            FadeCircle = Content.Load<Texture2D>(txtr + dbg + "FadeCircle");
            TitleScreen = Content.Load<Texture2D>(txtr + tit + "Title_Screen");
            PressStart = Content.Load<Texture2D>(txtr + tit + "Press_Start");
            PauseButton = Content.Load<Texture2D>(txtr + tit + "Pause_Button");
            GameOver = Content.Load<Texture2D>(txtr + tit + "Game_Over");
            Hubris = Content.Load<Texture2D>(txtr + tit + "Hubris");
            CreditsDirected = Content.Load<Texture2D>(txtr + tit + "Credits_Directed");
            CreditsLeadEngineer = Content.Load<Texture2D>(txtr + tit + "Credits_LeadEngineer");
            CreditsMusic = Content.Load<Texture2D>(txtr + tit + "Credits_Music");
            CreditsParticles = Content.Load<Texture2D>(txtr + tit + "Credits_Particles");
            CreditsSoundFx = Content.Load<Texture2D>(txtr + tit + "Credits_SoundFx");
            CreditsBackgrounds = Content.Load<Texture2D>(txtr + tit + "Credits_Backgrounds");
            CreditsEnd = Content.Load<Texture2D>(txtr + tit + "Credits_End");
            ControllerMap = Content.Load<Texture2D>(txtr + tit + "Controller_Map");
            MouseMap = Content.Load<Texture2D>(txtr + tit + "Mouse_Map");

            // Nebula folder: starfields and full-screen backgrounds.
            Starfield = Content.Load<Texture2D>(txtr + neb + "Starfield_1");
            Starfield2 = Content.Load<Texture2D>(txtr + neb + "Starfield_2");
            Starfield3 = Content.Load<Texture2D>(txtr + neb + "Starfield_3");
            BackgroundSmoothNebula = Content.Load<Texture2D>(txtr + neb + "NebulaSmooth");
            BackgroundRoughNebula = Content.Load<Texture2D>(txtr + neb + "NebulaRough");
            BackgroundVeins = Content.Load<Texture2D>(txtr + neb + "NebulaVeins");
            BackgroundWisps = Content.Load<Texture2D>(txtr + neb + "NebulaWisps");
            BackgroundGalaxy = Content.Load<Texture2D>(txtr + neb + "NebulaGalaxy");
            BackgroundStars = Content.Load<Texture2D>(txtr + neb + "NebulaStars");
            BackgroundVortex = Content.Load<Texture2D>(txtr + neb + "NebulaVortex");

            PlayertoidBase = Content.Load<Texture2D>(txtr + ply + "player_1");
            PlayertoidHeart = Content.Load<Texture2D>(txtr + ply + "player_2");
            PlayertoidChassis = Content.Load<Texture2D>(txtr + ply + "player_3");
            PlayertoidHeartGlow = Content.Load<Texture2D>(txtr + ply + "player_4");
            EngineGlow = Content.Load<Texture2D>(txtr + ply + "EngineGlow");
            EngineWisp = Content.Load<Texture2D>(txtr + ply + "EngineWisp");
            Cloud = Content.Load<Texture2D>(txtr + cld + "Cloud");

            // Asteroid variants asteroid_1 to asteroid_4, one per field.
            Asteroid1 = Content.Load<Texture2D>(txtr + ast + "asteroid_1");
            Asteroid2 = Content.Load<Texture2D>(txtr + ast + "asteroid_2");
            Asteroid3 = Content.Load<Texture2D>(txtr + ast + "asteroid_3");
            Asteroid4 = Content.Load<Texture2D>(txtr + ast + "asteroid_4");

            PlanetBase = Content.Load<Texture2D>(txtr + plt + "planet_1");
            PlanetClouds1 = Content.Load<Texture2D>(txtr + plt + "planet_2");
            PlanetClouds2 = Content.Load<Texture2D>(txtr + plt + "planet_4");
            PlanetShadow = Content.Load<Texture2D>(txtr + plt + "planet_3");

            StarGlow = Content.Load<Texture2D>(txtr + sta + "star_1");
            StarBase = Content.Load<Texture2D>(txtr + sta + "star_2");
            StarPlasma = Content.Load<Texture2D>(txtr + sta + "star_3");
            StarDarkSpots = Content.Load<Texture2D>(txtr + sta + "star_4");
            StarGlowSpots = Content.Load<Texture2D>(txtr + sta + "star_5");
            StarAccents1 = Content.Load<Texture2D>(txtr + sta + "star_6");
            StarAccents2 = Content.Load<Texture2D>(txtr + sta + "star_7");
            StarSpot1 = Content.Load<Texture2D>(txtr + sta + "star_8");
            StarSpot2 = Content.Load<Texture2D>(txtr + sta + "star_9");
            StarSpot3 = Content.Load<Texture2D>(txtr + sta + "star_10");
            StarBrightSpots = Content.Load<Texture2D>(txtr + sta + "star_11");
            Flare = Content.Load<Texture2D>(txtr + sta + "flare");
            StarWisp = Content.Load<Texture2D>(txtr + sta + "StarWisp");

            BlackHoleBase = Content.Load<Texture2D>(txtr + bh + "blackhole_1");
            BlackHoleMain = Content.Load<Texture2D>(txtr + bh + "blackhole_2");
            BlackHoleClouds = Content.Load<Texture2D>(txtr + bh + "blackhole_3");
        }

    }
}
