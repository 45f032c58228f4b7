using System.Collections.Generic;
using Microsoft.Xna.Framework;
namespace Gravity {
    /// <summary>
    /// One galaxy of the cosmos, which the Zipper unfolds around the known universe through its hole.
    /// </summary>
    public interface IZipLink {
        float HoleScale { get; }
        Vector2 HolePosition { get; }
        Vector2 HoleVelocity { get; }
        float HoleTolerance { get; }
        /// <summary>
        /// Unfold receives statistics about the hole and yields this galaxy's particles.
        /// </summary>
        IEnumerable<IParticle> Unfold(ParticleStatistics holeStats);
    }
}
