/*
 * Wraps a suite that holds exactly one mock particle marking the hole. The constructor
 * instantiates the suite once, reads the hole's size, position and velocity from the mock, and
 * destroys every particle it made. Unfold later instantiates the suite again and yields everything
 * except the mock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Gravity;

namespace Gravity
{
    #region Presets for zipping../
    // Map presents from a set of suites
    // Only good for zippering up all at the same time
    class SuiteZipLink : IZipLink
    {
        float scale;
        Vector2 holePos;
        Vector2 holeVel;
        float holeTolerance;
        Suite suite;

        public float HoleScale { get { return scale; } }
        public Vector2 HolePosition { get { return holePos; } }
        public Vector2 HoleVelocity { get { return holeVel; } }
        public float HoleTolerance { get { return holeTolerance; } }

        public SuiteZipLink(Suite suite)
            : this(suite, 1)
        {
        }
        public SuiteZipLink(Suite suite, float tolerance)
        {
            holeTolerance = tolerance;
            this.suite = suite;

            // Copies the sequence into a list so each particle can be inspected and then
            // destroyed; only the hole values survive this probe.
            var particles = new List<IParticle>(suite.Instantiate());
            int mockCount = 0;
            for (int i = 0; i < particles.Count; i++)
            {
                if (particles[i] is MockParticle)
                {
                    ++mockCount;
                    scale = particles[i].Size;
                    holePos = particles[i].Position;
                    holeVel = particles[i].Velocity;
                }
                particles[i].Destroy();
            }

            // Zero or several mocks are rejected; with several, the loop above would have kept the
            // last one's values.
            if (mockCount != 1)
            {
                throw new Exception("Mock suites must have exactly one hole!");
            }
        }

        /// <summary>
        /// holeStats is not used; each call lazily instantiates the suite afresh and passes on
        /// every particle except the mock.
        /// </summary>
        public IEnumerable<IParticle> Unfold(ParticleStatistics holeStats)
        {
            foreach (var p in suite.Instantiate())
            {
                if (!(p is MockParticle))
                {
                    yield return p;
                }
            }
        }
    }
    #endregion
}
