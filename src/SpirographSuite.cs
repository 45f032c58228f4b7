/*
 * Lays out satellites along a spirograph-style curve around a center suite, each moving
 * perpendicular to its position. Points are taken at evenly spaced parameter values from 0 up to,
 * but not including, t. They are divided by R + r + p, so when those are non-negative every point
 * stays within the unit circle.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;


namespace Gravity
{
    class SpirographSuite : Suite
    {
        private Suite center;
        private List<Suite> satellites;
        private float totalSatelliteMass;
        private float centerSize;
        private float satelliteSize;
        private float r, R, p, t;

        public SpirographSuite( float centerSize, float satelliteSize, Suite center, List<Suite> satellites, float r, float R, float p, float t )
        {
            this.center = center;
            this.satellites = satellites;
            this.centerSize = centerSize;
            this.satelliteSize = satelliteSize;
            // Unlike the cyclone layout, this sum is not scaled here; Mass applies the
            // satelliteSize squared factor.
            this.totalSatelliteMass = satellites.Sum( s => s.Mass );

            this.r = r;
            this.R = R;
            this.p = p;
            this.t = t;
        }

        public override float Mass
        {
            get
            {
                return centerSize * centerSize * center.Mass
                     + satelliteSize * satelliteSize * totalSatelliteMass;
            }
        }

        public static Vector2 RandomRadialPosition( float minDistance, float maxDistance )
        {
            return GameState.RandRange( minDistance, maxDistance ) * GameState.RandRadial();
        }

        public override IEnumerable<IParticle> Instantiate()
        {
            foreach ( IParticle particle in center.InstantiateAndTransport( new Transportation( centerSize, Vector2.Zero, Vector2.Zero ) ) )
            {
                yield return particle;
            }

            float time = 0;
            // Parameter step between satellites, e.g. t 6.28 with 4 satellites gives steps of
            // 1.57.
            float tinc = this.t / satellites.Count;
            for ( int i = 0; i < satellites.Count; ++i )
            {
                // At time 0 this gives x = R + r + p and y = 0, which normalizes to (1, 0).
                float x = ( R + r ) * (float)Math.Cos( time ) + p * (float)Math.Cos( ( R + r ) * time / r );
                float y = ( R + r ) * (float)Math.Sin( time ) + p * (float)Math.Sin( ( R + r ) * time / r );

                Vector2 position = new Vector2( x, y ) / ( R + r + p );

                // Equal to distance times the square root of G times the whole suite's Mass, so
                // speed grows linearly with distance from the center.
                float satelliteSpeed = (float)Math.Sqrt( Tweak.G * this.Mass * position.LengthSquared() );

                // Advanced before the next point is computed; the current position is already
                // fixed at this point.
                time += tinc;
                Vector2 velocity = new Vector2( -position.Y, position.X );
                velocity.Normalize();
                Transportation trans = new Transportation( satelliteSize, position, satelliteSpeed * velocity );

                foreach ( IParticle particle in satellites[i].InstantiateAndTransport( trans ) )
                {
                    yield return particle;
                }
            }

            yield break;
        }
    }
}
