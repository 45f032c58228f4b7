/*
 * Checks that composing a Transportation with its inverse maps an inertial frame back onto itself,
 * in both position and velocity.
 */
using Microsoft.Xna.Framework;
using Xunit;

namespace Gravity.Tests
{
    public class TransportationTests
    {
        [Fact]
        public void ATransportationFollowedByItsInverseLeavesAFrameWhereItWas()
        {
            var t = new Transportation(2, new Vector2(1, 3), new Vector2(-1, 0));
            var frame = new InertialFrame(new Vector2(5, 7), new Vector2(0.5f, 2));

            var moved = t.TransportFrame(frame);
            var back = (t * t.Inverse()).TransportFrame(frame);

            // The expected values are the frame scaled by 2 plus the offsets: 2·(5,7)+(1,3) =
            // (11,17) and 2·(0.5,2)+(−1,0) = (0,4).
            Assert.Equal(new Vector2(11, 17), moved.Position);
            Assert.Equal(new Vector2(0, 4), moved.Velocity);
            Assert.Equal(frame.Position, back.Position);
            Assert.Equal(frame.Velocity, back.Velocity);
        }
    }
}
