/*
 * Ordered depth values for widget layers, from Hidden, used by minimized windows, up to Max, used
 * during a handlebar drag.
 */
namespace Framework.Widgets{
    public class Layers {
        public const float Hidden = -1000f;
        public const float Bottom = 1e-07f;
        public const float BottomPlus = 0.0000005f;
        public const float Middle = 1e-06f;
        public const float Top = 1e-05f;
        public const float Next = 0.0001f;
        public const float Modal = 0.89991f;
        public const float Max = 0.9999f;
    }
}
