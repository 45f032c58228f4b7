/*
 * Uniform scale plus position and velocity offsets, applied to inertial frames and to derived
 * quantities. Each quantity scales by its own power of Scale.
 */
using Microsoft.Xna.Framework;

namespace Gravity
{
    /*
     * a thing we can do to inertial reference frames and particles to make one look the same or different to an observer.
     */
    public struct Transportation
    {
        public readonly float Scale;
        public readonly Vector2 DPosition;
        public readonly Vector2 DVelocity;

        public Transportation(float scale, Vector2 dposition, Vector2 dvelocity)
        {
            Scale = scale;
            DPosition = dposition;
            DVelocity = dvelocity;
        }

        public Transportation Inverse()
        {
            // Scale 2 with offset (4,0) inverts to scale 0.5 with offset (-2,0): x goes to 2x+4,
            // then back to x.
            return new Transportation(1.0f / Scale, -DPosition / Scale, -DVelocity / Scale);
        }

        /// <summary>
        /// Applies a first, then b: b.Scale·(a.Scale·x + a.D) + b.D expands to the fields below.
        /// </summary>
        public static Transportation operator *(Transportation a, Transportation b)
        {
            return new Transportation(
                a.Scale * b.Scale,
                b.Scale * a.DPosition + b.DPosition,
                b.Scale * a.DVelocity + b.DVelocity);
        }

        public InertialFrame TransportFrame(InertialFrame rf)
        {
            return new InertialFrame(
                Scale * rf.Position + DPosition, Scale * rf.Velocity + DVelocity
            );
        }

        public float TransportMass(float m)
        {
            // Mass scales with the square of Scale, energy with the fourth power, and G is left as
            // is.
            return Scale * Scale * m;
        }

        public float TransportLength(float l)
        {
            return Scale * l;
        }

        public float TransportEnergy(float e)
        {
            return Scale * Scale * Scale * Scale * e;
        }

        public float TransportG(float G)
        {
            return G;
        }

        public GField TransportField(GField f)
        {
            GField G = new GField();
            // Only V is scaled; DV passes through unchanged.
            G.V = Scale * f.V;
            G.DV = f.DV;

            return G;
        }
    }
}
