/*
 * Exercises the universe's physics through the Universe harness, where each test starts a fresh
 * game. Most tests place particles around the player, step the simulation and assert on
 * velocities, membership, mass or counts. The remaining tests call Cloudify, Rethunkify, the
 * zipper, the camera and the nebula directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Gravity.Tests
{
    public class UniverseTests
    {
        static RockParticle Rock(InertialFrame frame, float mass, float size)
        {
            return RockParticle.New(frame, mass, size, ParticleTypeVisuals.AsteroidVisualStrategy);
        }

        static bool Contains(IParticle p)
        {
            return GameState.KnownUniverse.ContainsParticle(p);
        }

        [Fact]
        public void GravityThroughTheFrameTreePullsParticlesTogether()
        {
            // The player's mass is tiny, so the two rocks mostly pull on each other.
            var universe = Universe.Start(1e-6f, 0.01f);
            var left = Rock(Universe.At(10, 0), 1, 0.1f);
            var right = Rock(Universe.At(14, 0), 1, 0.1f);
            universe.Add(left, right);

            universe.Step(1);

            Assert.True(left.Velocity.X > 0);
            Assert.True(right.Velocity.X < 0);
        }

        [Fact]
        public void TheFieldInsideABodyExtrapolatesToTheFieldSampledThere()
        {
            var source = new Vector2(1, 2);
            var offset = new Vector2(0.3f, -0.1f);

            // Samples the field once at zero offset and extrapolates it by offset; the assertion
            // compares that with sampling at the offset directly.
            var extrapolated = GField.InternalFieldAt(1, 2, source, Vector2.Zero).AtOffset(offset);

            Assert.True((GField.InternalFieldAt(1, 2, source, offset).V - extrapolated).Length() < 1e-5f);
        }

        [Fact]
        public void ThePlayerAbsorbsWhatFitsInsideIt()
        {
            var universe = Universe.Start(1, 1);
            var rock = Rock(Universe.At(0.3f, 0), 0.01f, 0.1f);
            var star = StarParticle.New(Universe.At(-0.3f, 0), 0.001f, 0.1f);
            var cloud = CloudParticle.New(Universe.At(0, 0.3f), 0.001f, 0.2f, 0);
            var gas = SolarGasParticle.New(Universe.At(0, -0.3f), 0.001f, 0.1f, 1);
            universe.Add(rock, star, cloud, gas);

            universe.Step(1);

            Assert.False(Contains(rock) || Contains(star) || Contains(cloud) || Contains(gas));
            // Count includes the player: after all four particles are absorbed, it is the only one
            // left.
            Assert.Equal(1, GameState.KnownUniverse.Statistics.Count);
            // 1 + 0.01 + 0.001 + 0.001 + 0.001 = 1.013, so every absorbed mass went to the player.
            Assert.Equal(1.013f, GameState.Player.Mass, 4);
            Assert.True(GameState.Player.Size > 1);
        }

        [Fact]
        public void ThePlayerAndRocksBounceOffRocksThatTouchThem()
        {
            var universe = Universe.Start(1, 1);
            // hit starts overlapping the player and moves toward it; a and b start 1.9 apart and
            // close at a relative speed of 2.
            var hit = Rock(Universe.At(1.02f, 0, -1, 0), 1, 1);
            var a = Rock(Universe.At(50, 0, 1, 0), 1, 1);
            var b = Rock(Universe.At(51.9f, 0, -1, 0), 1, 1);
            universe.Add(hit, a, b);

            universe.Step(1);

            Assert.True(hit.Velocity.X > GameState.Player.Velocity.X);
            // The rock on the right now moves faster rightward than the one on the left, so their
            // approach has turned around.
            Assert.True(b.Velocity.X > a.Velocity.X);
            Assert.True(Contains(hit) && Contains(a) && Contains(b));
        }

        [Fact]
        public void StarsShedSolarGasAndSwallowWhatFallsIn()
        {
            var universe = Universe.Start(1e-3f, 0.01f);
            // The camera is placed on the star that should shed gas.
            CosmosCamera.Position = new Vector2(10, 0);
            var star = StarParticle.New(Universe.At(10, 0), 1, 0.1f);
            var tide = Rock(Universe.At(13, 0), 2, 0.1f);
            var swallower = StarParticle.New(Universe.At(-50, 0), 1, 1);
            // The small rock starts 0.2 from the centre of a star of size 1.
            var fallen = Rock(Universe.At(-50.2f, 0), 0.001f, 0.05f);
            universe.Add(star, tide, swallower, fallen);

            universe.Step(2, 0.1f);

            Assert.Contains(GameState.KnownUniverse.Particles, p => p is SolarGasParticle);
            Assert.False(Contains(fallen));
        }

        [Fact]
        public void CloudsDragWhatCrossesThemAndMergeLighterClouds()
        {
            var universe = Universe.Start(1e-6f, 0.01f);
            var cloud = CloudParticle.New(Universe.At(20, 0), 1, 1, 0);
            // The rock starts inside the cloud moving at speed 1 along +y, so any drag shows as a
            // lower y velocity.
            var crossing = Rock(Universe.At(20.2f, 0, 0, 1), 0.01f, 0.1f);
            var big = CloudParticle.New(Universe.At(-20, 0), 1, 1, 0);
            var small = CloudParticle.New(Universe.At(-20.3f, 0, 0, 1), 0.001f, 0.2f, 0);
            universe.Add(cloud, crossing, big, small);

            universe.Step(2);

            Assert.True(crossing.Velocity.Y < 1);
            Assert.False(Contains(small));
            // big starts at rest, so a positive y velocity can only come from merging with small,
            // which was moving along +y.
            Assert.True(big.Velocity.Y > 0);
        }

        [Fact]
        public void CloudifyGathersCrowdsOfSmallParticlesIntoACloud()
        {
            var universe = Universe.Start(1, 1);
            var crowd = Enumerable.Range(0, 5).Select(i => Rock(Universe.At(30 + 0.1f * i, 0.05f * i), 0.001f, 0.05f)).ToArray();
            universe.Add(crowd);

            universe.Step(1);
            GameState.KnownUniverse.Cloudify();

            Assert.DoesNotContain(GameState.KnownUniverse.Particles, p => p is RockParticle);
            Assert.Contains(GameState.KnownUniverse.Particles, p => p is CloudParticle);
            // Total mass is the player's 1 plus five rocks of 0.001 each, now held in the cloud.
            Assert.Equal(1.005f, GameState.KnownUniverse.Statistics.TotalMass, 4);
        }

        [Fact]
        public void FarSmallParticlesArePackedIntoAThunkThatUnfoldsWithItsTriggerWhenTheCameraReachesIt()
        {
            var universe = Universe.Start(1, 1);
            // Three light rocks at x = 200, 201 and 202, far from the camera at the origin.
            var crowd = Enumerable.Range(0, 3).Select(i => Rock(Universe.At(200 + i, 0), 0.001f, 0.05f)).ToArray();
            universe.Add(crowd);

            GameState.KnownUniverse.Rethunkify();

            var thunk = GameState.KnownUniverse.Particles.OfType<Thunk>().Single();
            Assert.DoesNotContain(crowd, Contains);
            // The thunk carries the rocks' combined mass, 3 × 0.001.
            Assert.Equal(0.003f, thunk.Mass, 5);

            CosmosCamera.Position = thunk.Position;
            int triggered = 0;
            var rocks = new RockSuite(1, ParticleTypeVisuals.AsteroidVisualStrategy);
            // A ThunkSuite instantiated at the thunk's position and a SizeSwitchThunk each
            // increment triggered, so the count of 2 shows that both fired.
            foreach (var p in new ThunkSuite(rocks, () => triggered++)
                .InstantiateAndTransport(new Transportation(0.1f, thunk.Position, Vector2.Zero)))
                GameState.KnownUniverse.AddParticle(p);
            universe.Add(SizeSwitchThunk.New(10, rocks, rocks, 0.1f, Universe.At(201, 0), () => triggered++));
            universe.Step(1);

            Assert.True(crowd.All(Contains));
            // The middle rock comes back at x = 201, where it was packed.
            Assert.Equal(201, crowd[1].Position.X, 3);
            Assert.Equal(2, triggered);
            Assert.DoesNotContain(GameState.KnownUniverse.Particles, p => p is Thunk);
        }

        [Fact]
        public void TheZipperWaitsInsideTheHoleUntilThePlayerOutgrowsIt()
        {
            var universe = Universe.Start(1, 0.1f);
            var heavy = Rock(Universe.At(0.5f, 0), 10, 0.1f);
            universe.Add(heavy);
            var satellites = new List<Suite> { new RockSuite(1, ParticleTypeVisuals.AsteroidVisualStrategy) };
            GameState.Zipper = new Zipper(new IZipLink[] { new CycloneZipLink(0.5f, 0.2f, satellites) });
            CosmosCamera.Zoom = 0.1f;

            // Update is given 0, so the test does not depend on elapsed time.
            GameState.Zipper.Update(0);
            Assert.Equal(2, GameState.KnownUniverse.Statistics.Count);

            GameState.KnownUniverse.RemoveParticle(heavy);
            GameState.Zipper.Update(0);
            Assert.Equal(2, GameState.KnownUniverse.Statistics.Count);
            // The test expects the player's size to end at half of the 0.1 it started with.
            Assert.Equal(0.05f, GameState.Player.Size, 5);
        }

        [Fact]
        public void TheZipperUnfoldsEveryGalaxyOfTheLevelInTurn()
        {
            var universe = Universe.Start(1, 1);

            new LevelTestGalaxy().Initialize();
            // count starts at 1, the player alone; links counts the updates that changed the
            // particle count, and the loop ends on the first update that changes nothing.
            int count = 1, links = 0;
            while (true)
            {
                // The camera is reset to the same far point before every update.
                CosmosCamera.Position = new Vector2(1e6f, 0);
                GameState.Zipper.Update(0);
                if (GameState.KnownUniverse.Statistics.Count == count)
                    break;
                count = GameState.KnownUniverse.Statistics.Count;
                links++;
            }

            Assert.Equal(125, links);
            Assert.Contains(GameState.KnownUniverse.Particles, p => p is StarParticle);
        }

        [Fact]
        public void TheCameraFollowsThePlayerAndZoomsBackWhenItsSizeLeavesTheElasticBand()
        {
            var universe = Universe.Start(1, 1);

            var time = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1), TimeSpan.Zero, TimeSpan.FromSeconds(1));
            // Zooming in tenfold puts the view outside the band, so the camera has to zoom back.
            CosmosCamera.Zoom /= 10;

            for (int i = 0; i < 40; i++)
                universe.Mode.Update(Universe.NoInput, time);

            Assert.Equal(GameState.Player.Position, CosmosCamera.Position);
            // After 40 one-second updates, the zoom is expected within 5% of 1 / Tweak.ZoomFactor.
            Assert.InRange(CosmosCamera.Zoom * Tweak.ZoomFactor, 0.95f, 1.05f);
        }

        [Fact]
        public void TheNebulaChangesToTheNextBackdropAsTheCameraZoomsOut()
        {
            var universe = Universe.Start(1, 1);
            var nebula = GameState.KnownUniverse.Background;
            nebula.SetNext(new Nebula.VortexNebula());
            var render = new RecordingRender();

            for (int i = 0; i < 60; i++)
            {
                // After 60 frames the zoom has grown by 1.05^60, about 18.7 times.
                CosmosCamera.Zoom *= 1.05f;
                nebula.Update(0.1f);
                nebula.Draw(render);
            }

            // The recording render shows the vortex backdrop was drawn at some point during the
            // zoom-out.
            Assert.Contains(Textures.BackgroundVortex, render.Textures);
        }
    }
}
