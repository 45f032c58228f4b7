/*
 * Builds a star-system arrangement: a center suite at the origin, then satellites placed at random
 * distances and given velocities perpendicular to their position. Instantiate is a lazy iterator,
 * so the random positions are drawn afresh each time the sequence is enumerated. Satellites are
 * sorted before placement, and their speeds depend on the mass placed before them, so the order
 * they are emitted in matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;


namespace Gravity
{
    class CycloneSuite : Suite
    {
        private Suite center;
        private List<Suite> satellites;
        /// <summary>
        /// Satellite masses summed and already multiplied by satelliteSize squared, so Mass can add
        /// it directly.
        /// </summary>
        private float totalSatelliteMass;
        private float centerSize;
        private float satelliteSize;

        public CycloneSuite( float centerSize, float satelliteSize, Suite center, List<Suite> satellites )
        {
            this.center = center;
            this.satellites = satellites;
            this.centerSize = centerSize;
            this.satelliteSize = satelliteSize;
            this.totalSatelliteMass = satelliteSize * satelliteSize
                                    * satellites.Sum( s => s.Mass );
        }

        public override float Mass
        {
            get
            {
                // Each part's mass is scaled by the square of its size factor, e.g. centerSize 0.5
                // with center.Mass 8 contributes 2.
                return centerSize * centerSize * center.Mass
                     + totalSatelliteMass;
            }
        }

        public static Vector2 RandomRadialPosition( float minDistance, float maxDistance )
        {
            return GameState.RandRange( minDistance, maxDistance ) * GameState.RandRadial();
        }

        public override IEnumerable<IParticle> Instantiate()
        {
            List<KeyValuePair<Suite, Vector2>> positions = new List<KeyValuePair<Suite, Vector2>>();
            foreach ( Suite satellite in satellites )
            {
                // The distance range keeps a satellite clear of the scaled center and inside the
                // unit radius, e.g. sizes 0.2 and 0.1 give distances in [0.3, 0.9].
                positions.Add( new KeyValuePair<Suite, Vector2>( satellite, RandomRadialPosition( centerSize + satelliteSize, 1 - satelliteSize ) ) );
            }

            positions.Sort( CycloneZipLink.ByLength );

            foreach ( IParticle particle in center.InstantiateAndTransport( new Transportation( centerSize, Vector2.Zero, Vector2.Zero ) ) )
            {
                yield return particle;
            }

            // Running mass that starts with the scaled center only; it grows after each satellite,
            // so later satellites get higher speeds.
            float mass = centerSize * centerSize * center.Mass;
            foreach ( KeyValuePair<Suite, Vector2> pair in positions )
            {
                float satelliteSpeed = (float)Math.Sqrt( Tweak.G * mass );
                // Rotates the position a quarter turn, e.g. (0.5, 0) gives direction (0, 1).
                Vector2 velocity = new Vector2( -pair.Value.Y, pair.Value.X );
                velocity.Normalize();
                Transportation t = new Transportation( satelliteSize, pair.Value, satelliteSpeed * velocity );
                foreach ( IParticle particle in pair.Key.InstantiateAndTransport( t ) )
                {
                    yield return particle;
                }

                // Added only after this satellite's particles are yielded, so a satellite's own
                // mass never affects its speed.
                mass += satelliteSize * satelliteSize * pair.Key.Mass;
            }

            yield break;
        }
    }
}
