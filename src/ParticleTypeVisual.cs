using System;

namespace Gravity
{
    /// <summary>
    /// How a type of particle looks: Init adds its fragments to the particle's visual.
    /// </summary>
    public class ParticleTypeVisual
    {
        public Action<Framework.Widgets.Object> Init;
        /// <summary>
        /// Every strategy in ParticleTypeVisuals sets both sizes; none leaves either at zero.
        /// </summary>
        public float DrawSize;
        public float DrawMaxSize;
    }
}
