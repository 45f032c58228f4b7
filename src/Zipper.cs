/*
 * Unfolds a sequence of zip links one at a time. When the camera leaves the current hole or the
 * player outgrows it, it moves the whole universe into the next link's frame and adds that link's
 * particles outside the existing ones. Once the links run out, Update does nothing.
 */
using System.Collections.Generic;
namespace Gravity {
    class Zipper {
        public Zipper(IEnumerable<IZipLink> links) {
            linkQ = links.GetEnumerator();
            moreLinks = linkQ.MoveNext();
        }
        public void Update(float dt) {
            ParticleStatistics holeStats = GameState.KnownUniverse.Statistics;
            if (moreLinks == false) { 
                return; 
            }
            // Unfolding is skipped while the camera's view fits within the link's tolerance around
            // the universe's mass centre and the player has at most half the total mass. Example:
            // tolerance 1, camera 0.5 from the centre with radius 0.3 gives 0.8 ≤ 1, so nothing
            // happens while the player is small enough.
            if ((CosmosCamera.Position - holeStats.PositionMoment).Length() + CosmosCamera.Radius <= linkQ.Current.HoleTolerance
                && GameState.Player.Mass <= 0.5f * holeStats.TotalMass) {
                return;
            }
            UnfoldOne(holeStats);
        }
        private void UnfoldOne(ParticleStatistics holeStats) {
            var next = linkQ.Current;
            ParticleStatistics connectionStats = GameState.KnownUniverse.Statistics;
            // Combines the inverse of the hole's own frame, built from its moments at scale 1,
            // with the link's hole transport.
            Transportation t = new Transportation(1, holeStats.PositionMoment, holeStats.VelocityMoment).Inverse()
                * new Transportation(next.HoleScale, next.HolePosition, next.HoleVelocity);
            GameState.KnownUniverse.Transport(t);
            GameState.KnownUniverse.AddParticlesOutside(next.Unfold(connectionStats));
            // The enumerator advances only after the current link has unfolded; false ends all
            // later unfolding.
            moreLinks = linkQ.MoveNext();
        }

        IEnumerator<IZipLink> linkQ;

        bool moreLinks;
    }
}
