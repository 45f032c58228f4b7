using System.Collections.Generic;
using System;
using Microsoft.Xna.Framework;

namespace Gravity
{
    // A kind of link that consumes the entire player and disperses it into a central black hole with surrounding particles in orbit
    // Never picks the player's exact size, otherwise the player and particles will both get squashed into infinitesimal size
    class CycloneZipLink : IZipLink
    {
        /// <summary>
        /// Radius of the black hole, in the same units as the orbit band whose outer edge is 1.
        /// </summary>
        float centerSize; // Size of black hole
        float satelliteSize; // Size of each particle

        // List of possible suites
        List<Suite> suites;

        public float HoleScale { get { return centerSize; } }
        public Vector2 HolePosition { get { return Vector2.Zero; } }
        public Vector2 HoleVelocity { get { return Vector2.Zero; } }
        public float HoleTolerance { get { return 1; } } // bullseye!

        public CycloneZipLink(float centerSize, float satelliteSize, List<Suite> suites)
        {
            this.centerSize = centerSize;
            this.satelliteSize = satelliteSize;
            this.suites = suites;
        }

        static Vector2 RandomRadialPosition(float minDistance, float maxDistance)
        {
            return GameState.RandRange(minDistance, maxDistance) * GameState.RandRadial();
        }

        /// <summary>
        /// Squared lengths give the same order as lengths without a square root.
        /// </summary>
        static public int ByLength(KeyValuePair<Suite, Vector2> x, KeyValuePair<Suite, Vector2> y)
        {
            return x.Value.LengthSquared().CompareTo(y.Value.LengthSquared());
        }

        // Unfold!
        public IEnumerable<IParticle> Unfold(ParticleStatistics holeStats)
        {
            // Create initial list of satellite positions
            var positions = new List<KeyValuePair<Suite, Vector2>>();
            foreach (var suite in suites)
            {
                // Keeps each satellite clear of the hole and inside the unit radius: distance runs
                // from centerSize + satelliteSize to 1 - satelliteSize.
                positions.Add(new KeyValuePair<Suite, Vector2>(suite, RandomRadialPosition(centerSize + satelliteSize, 1 - satelliteSize)));
            }

            // Sort by centripetal ness
            positions.Sort(ByLength);

            // Starts as the hole's share of the mass. Each satellite adds its own after it is
            // placed, and the list is sorted inner to outer, so a satellite's speed counts only
            // the hole and satellites nearer the centre.
            float mass = centerSize * centerSize * holeStats.TotalMass;
            foreach (var pair in positions)
            {
                float satelliteSpeed = (float)Math.Sqrt(Tweak.G * mass);
                // Position rotated a quarter turn counterclockwise, so every satellite orbits the
                // same way.
                var velocity = new Vector2(-pair.Value.Y, pair.Value.X);
                velocity.Normalize();

                // Do the transporting
                var transport = new Transportation(satelliteSize, pair.Value, satelliteSpeed * velocity);
                foreach (var p in pair.Key.InstantiateAndTransport(transport))
                {
                    yield return p;
                }

                // Now we have to update mass
                mass += satelliteSize * satelliteSize * pair.Key.Mass;
            }
        }
    }
}
