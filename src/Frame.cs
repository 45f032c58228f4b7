/*
 * Interface for a node that holds particles. It exposes position, mass, radius, metric and count,
 * computes against a calculation context and an external field while enqueuing colliding particle
 * pairs, and removes a particle, reporting whether it was found and any replacement frame.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Framework.Structures;
using Framework.Widgets;

namespace Gravity
{
    interface Frame
    {
        Vector2 Position { get; }
        float Mass { get; }
        float Radius { get; }
        float Metric { get; }
        int Count { get; }
        void Maintain();
        void Calculate(CalculationContext cx, GField extField,
            Queue<Framework.Structures.Pair<IParticle, IParticle>> collisions);
        void Delete();
        void Remove(IParticle p, out bool found, out Frame repl);
    }
}
