/*
 * Lays out a grid-style zip link whose hole sits at the origin with zero velocity and scale
 * centerSize. Unfold lazily gives one transport to each suite: scale satelliteSize, a random
 * position in a ring around the centre, and no added velocity. It then yields every particle that
 * suite instantiates under that transport.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
namespace Gravity {
    class GridZipLink : IZipLink {
        public GridZipLink(float centerSize, float satelliteSize, List<Suite> suites) {
            this.centerSize = centerSize;
            this.satelliteSize = satelliteSize;
            this.suites = suites;
        }
        public float HoleScale { get { return centerSize; } }
        public Vector2 HolePosition { get { return Vector2.Zero; } }
        public Vector2 HoleVelocity { get { return Vector2.Zero; } }
        public float HoleTolerance { get { return 1.0f; } }
        /// <summary>
        /// Picks a distance uniform in [minDistance, maxDistance) and a uniform angle, then returns
        /// the point at that distance along that direction.
        /// </summary>
        static Vector2 RandomRadialPosition(float minDistance, float maxDistance) {
            float dist = GameState.RandRange(minDistance, maxDistance);
            float angle = GameState.RandRange(0.0f, 2.0f * (float)System.Math.PI);
            Vector2 retval = new Vector2((float)System.Math.Cos(angle), (float)System.Math.Sin(angle));
            retval.Normalize();
            return dist * retval;
        }
        public IEnumerable<IParticle> Unfold(ParticleStatistics holeStats) {
            foreach (var s in suites) {
                // The ring keeps each satellite clear of the centre and inside the unit radius.
                // Example: centerSize 0.2 and satelliteSize 0.1 give distances in [0.3, 0.9).
                var t = new Transportation(satelliteSize, RandomRadialPosition(centerSize + satelliteSize, 1.0f - satelliteSize), Vector2.Zero);
                foreach (var p in s.InstantiateAndTransport(t)) {
                    yield return p;
                }
            }
        }
        List<Suite> suites;
        float centerSize;
        float satelliteSize;
    }
}
