namespace Gravity
{
    /// <summary>
    /// Tuning values as mutable statics, shared by the whole game and changeable at run time.
    /// </summary>
    class Tweak
    {
        public static float ZoomFactor = 0.03f;
        /// <summary>
        /// The camera divides its scale by this, so 1 leaves the view unchanged.
        /// </summary>
        public static float HackZoomFactor = 1f;
        public static float ZoomElastic = 2.5f;
        public static float GameSpeed = 0.1f;
        public static float FrameError = 100f;

        public static int IdiotMode = 0;
        /// <summary>
        /// Any nonzero value publishes the Thunked counter to the monitor panel.
        /// </summary>
        public static int DebugMode = 0;

        /// <summary>
        /// Also sets ring satellite orbit speed, which grows with its square root.
        /// </summary>
        public static float G = 10f;
        public static float ThrusterStrength = 80f;
        public static float EjectStrength = 30f;
        public static float EjectProportion = 0.125f;
        public static float EjectSpread = 0.017453292f;
        public static float EjectEfficiency = 0.5f;
        public static float GamePadDeadZone = 0.1f;

        public static float MaxCloudSize = 0.1f;
        public static float MaxCloudMemberSize = 0.0036f;
        public static float CloudAbsorbtionDensityThreshold = 5f;
        public static float CloudDragCoefficient = 10f;

        public static float RethunkifyBoundary = 1.5f; // How far away does a left over suite see another to bother it's visuals

        public static float RockElasticityCoefficient = 0.5f; // 0 - inelestic collision, 1 - elastic collision
        public static float PlayerElasticityCoefficient = 0.7f; // 0 - inelestic collision, 1 - elastic collision

        /// <summary>
        /// Heat lost per second by solar gas. It also scales gas growth, so it affects both
        /// lifetime and size.
        /// </summary>
        public static float StarGasHeatDecay = 0.7f;
        public static float StarGasPeriodBase = 0.0025f; // gas blows away every nth frame
        public static float StarMaxGasPeriod = 0.001f; // More often when the sun is real hot
        public static float StarGasProportion = 3f/90f; // How much mass gets blown away
        public static float StarGasRadiusCoef = 3f; // How far gas goes radially
        public static float StarGasGrowth = 3f; // How fast gas expands in size as it looses heat

        public static float TitleZoomSpeed = 0.7f;

        public static float PlayerHeatAccumulation = 40f;
        public static float PlayerHeatRadiation = 1f; // in watts
        public static float PlayerRockCoolOff = .08f;
        public static float PlayerFuelConsumptionRate = .41f;
        public static float PlayerYoinkFuelGain = 1f;
        public static float PlayerOverdrive = 0.95f;
        public static float PlayerOverdriveBonus = 150f;
        public static float PlayerCoreSize = 0.05f;

        public static float YoinkFadeOutTime = 0.1f;
        public static float CloudFadeOutTime = 0.1f;

    }
}
