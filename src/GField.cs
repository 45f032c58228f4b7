using System;
using Microsoft.Xna.Framework;
using Framework.Structures;
namespace Gravity {
    /// <summary>
    /// A field of gravity created by some particle, which can be sampled at a point.
    /// </summary>
    public struct GField {
        /// <summary>
        /// V is the field at the sample point and DV is its spatial derivative, used for
        /// first-order estimates nearby.
        /// </summary>
        public Vector2 V;
        public Matrix2 DV;
        public static GField Zero { get { return new GField() { V = Vector2.Zero, DV = Matrix2.Zero }; } }
        public static GField Flat(Vector2 v) {
            return new GField() { V = v, DV = Matrix2.Zero };
        }
        public static GField operator+(GField a, GField b) {
            GField retval = new GField();
            retval.V = a.V + b.V;
            retval.DV = a.DV + b.DV;
            return retval;
        }
        /// <summary>
        /// Linear approximation: the field at the sample point plus the derivative applied to the
        /// offset.
        /// </summary>
        public Vector2 AtOffset(Vector2 offset) {
            return V + offset * DV;
        }
        public GField Translate(Vector2 offset) {
            return new GField() { V = V + offset * DV, DV = DV };
        }
        /// <summary>
        /// The field of a point mass, sampled at a point.
        /// </summary>
        /// <param name="G">The gravitational constant to use. Generally one of Tweak.G</param>
        /// <param name="sourceMass">The mass of the particle being sampled.</param>
        /// <param name="sourcePos">The position of the particle being sampled.</param>
        /// <param name="targetPos">The position of the sample point.</param>
        /// <returns>The field and its derivative at the sample point.</returns>
        public static GField FieldAt(float G, float sourceMass, Vector2 sourcePos, Vector2 targetPos) {
            Vector2 offset = sourcePos - targetPos;
            float offsetMag = offset.LengthSquared();
            // Coincident points would divide by zero, so they yield no field at all.
            if (offsetMag < 1e-16) { return Zero; }
            // offsetMag is already the squared length, so this is the fourth power of the
            // distance.
            float offsetCube = offsetMag * offsetMag;
            float commonTerm = G * sourceMass / offsetCube;
            float xy = 2.0f * offset.X * offset.Y;
            float xyDiag = (offset.X - offset.Y) * (offset.X + offset.Y);
            // Example: G*mass 1 and offset (1,0) give V (1,0) and DV diag(1,-1).
            return new GField() {
                V = G * sourceMass * offset / offsetMag,
                DV = new Matrix2(commonTerm * xyDiag, commonTerm * xy, commonTerm * xy, -commonTerm * xyDiag)
            };
        }
        /// <summary>
        /// Field inside a uniform disk grows linearly with the offset, so its derivative is a
        /// constant diagonal.
        /// </summary>
        public static GField InternalFieldAt(float G, float sourceDensity, Vector2 sourcePos, Vector2 targetPos) {
            Vector2 offset = sourcePos - targetPos;
            float commonTerm = (float)Math.PI * G * sourceDensity;
            return new GField() {
                V = commonTerm * offset,
                DV = new Matrix2(-commonTerm, 0, 0, -commonTerm)
            };
        }
    }
}
