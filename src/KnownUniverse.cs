/*
 * Owns the live particles and effect particles and mirrors the particles into a FrameInterface
 * simulation that computes gravity and collision pairs. While Update runs, the safe flag is false,
 * so add and remove requests are queued and replayed after collisions are dispatched. The cached
 * Statistics is reset to null on every change. Cloudify and Rethunkify merge groups found by the
 * simulation's LocateFrames into single cloud or thunk particles. Transport moves every particle
 * together with the camera and both nebulae.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework;
using Framework.Graphics;
using Framework.Structures;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Gravity {
    class KnownUniverse {
        #region Routine stuff

        /// <summary>
        /// The universe starts in the safe state, so adds and removes made outside Update take
        /// effect immediately.
        /// </summary>
        public KnownUniverse() {
            particles = new Dictionary<IParticle, bool>();
            pendingAdds = new Queue<Action>();
            pendingDeletes = new Dictionary<IParticle, bool>();
            particleEffects = new Dictionary<IEffectParticle, bool>();
            pendingEffectRemoves = new Queue<IEffectParticle>();
            sim = new FrameInterface();
            safe = true;
            stats = null;
            Starfield = new Nebula(
                6, 
                1.02f, 
                1.3f,
                500.0f, 
                40.0f,
                51,  
                new Nebula.StarFieldSeed()
            );
            Background = new Nebula(
                8,
                1.4f,
                1.7f,
                500.0f,
                1.5f,
                20.0f,
                new Nebula.SplashSeed(11)
            );
        }
		/// <summary>
		/// This queue is handed to sim.Calculate to collect collision pairs. It is reused every
		/// frame and drained within the same Update.
		/// </summary>
		private Queue<Framework.Structures.Pair<IParticle, IParticle>> queueCache = new Queue<Framework.Structures.Pair<IParticle, IParticle>>();

        public Nebula Starfield;
        public Nebula Background;

        #endregion

        #region Query

        /// <summary>
        /// This is a live view of the dictionary keys, so adding or removing particles while
        /// iterating it throws. It still includes particles queued for deletion; ContainsParticle
        /// excludes those.
        /// </summary>
        public IEnumerable<IParticle> Particles {
            get { return particles.Keys; }
        }

        #endregion

        #region Modification

        /// <summary>
        /// Picks groups whose members are still present, small next to the camera radius and not
        /// solar gas, and whose frame radius is under the cloud limit. Single-member groups are
        /// skipped. Each ParticleBase member is swapped for a fading mimic effect and removed. A
        /// cloud then takes the group's total mass, centre, velocity and radius, with a random
        /// angle.
        /// </summary>
        public void Cloudify() {
            foreach (IEnumerable<IParticle> meetup in sim.LocateFrames(
                p => ContainsParticle(p) && p.Size < Tweak.MaxCloudMemberSize * CosmosCamera.Radius && !(p is SolarGasParticle),
                (pos, rad) => rad < Tweak.MaxCloudSize * CosmosCamera.Radius)) {
                var crowd = new List<IParticle>(meetup);
                if (crowd.Count == 1) { continue; }
                var crowdStats = new ParticleStatistics(crowd);
                foreach (var particle in crowd) {
                    // Members not derived from ParticleBase are left in place.
                    if (particle is ParticleBase) {
                        this.AddEffectParticle(((ParticleBase)particle).CreateMimic(-1.0f / Tweak.CloudFadeOutTime));
                        this.RemoveParticle(particle);
                    }
                }
                this.AddParticle(CloudParticle.New(new InertialFrame(crowdStats.PositionMoment, crowdStats.VelocityMoment),
                                      crowdStats.TotalMass, crowdStats.Radius, GameState.RandRange(0.0f, 2.0f * (float)Math.PI)));
            }
        }

        /// <summary>
        /// Packs far away groups of particles smaller than the player into single thunks.
        /// </summary>
        public void Rethunkify() {
            // Rethunkify must be called outside Update, because it removes particles directly.
            if (!safe) { throw new Exception("Can only rethunkify when it's safe"); }
            var addOns = new List<IParticle>();
            // Takes groups of particles smaller than the player whose whole frame lies beyond the
            // boundary distance from the camera centre, that is, camera distance > frame radius +
            // boundary·camera radius.
            foreach (IEnumerable<IParticle> meetup in sim.LocateFrames(
                p => ContainsParticle(p) && p.Size < GameState.Player.Size,
                (pos, rad) => (pos - CosmosCamera.Position).Length() > rad + Tweak.RethunkifyBoundary * CosmosCamera.Radius)) {
                var crowd = new List<IParticle>(meetup);
                if (crowd.Count == 1) { continue; }
                var crowdStats = new ParticleStatistics(crowd);
                var scale = crowdStats.Radius;
                // The inverse of the transport built from the group's radius and moments is
                // applied to each member before it is packed.
                var localize = new Transportation(scale,
                                                  crowdStats.PositionMoment,
                                                  crowdStats.VelocityMoment).Inverse();
                for (int i = 0; i < crowd.Count; ++i) {
                    // Members are removed without Destroy so they stay alive inside the thunk's
                    // suite.
                    this.RemoveButDontDestroy(crowd[i]);
                    crowd[i].Transport(localize);
                }
                // The suite receives the density total mass / radius². Example: mass 8 and radius
                // 2 give 2. Thunks are collected and added only after every group is packed.
                addOns.Add(Thunk.New(new LiteralOneUseSuite(crowd, crowdStats.TotalMass / (scale * scale)), scale,
                                     new InertialFrame(crowdStats.PositionMoment, crowdStats.VelocityMoment), null));
            }
            addOns.ForEach(this.AddParticle);
        }
        public void AddEffectParticle(IEffectParticle p) { particleEffects.Add(p, true); }
        /// <summary>
        /// Removal is immediate and destroys the effect when safe; otherwise it is queued until the
        /// end of Update.
        /// </summary>
        public void RemoveEffectParticle(IEffectParticle p) {
            if (safe) {
                particleEffects.Remove(p);
                p.Destroy();
            }
            else { pendingEffectRemoves.Enqueue(p); }
        }
        /// <summary>
        /// The indexer assignment means adding a duplicate does not throw. During Update, a closure
        /// is queued that repeats the call once the state is safe.
        /// </summary>
        public void AddParticle(IParticle p) {
            if (safe) {
                stats = null;
                particles[p] = true;
                sim.Add(p);
            } else {
                pendingAdds.Enqueue(() => AddParticle(p));
            }
        }
        /// <summary>
        /// When safe, the sequence is copied before use. When unsafe, the closure keeps the
        /// original sequence, which is only enumerated when the closure is replayed.
        /// </summary>
        public void AddParticlesInside(IEnumerable<IParticle> ps) {
            if (safe) {
                var realPS = new List<IParticle>(ps);
                AddParticlesInsideUnsafe(realPS);
            } else {
                pendingAdds.Enqueue(() => AddParticlesInside(ps));
            }
        }
        /// <summary>
        /// There is no safety check here; callers must already be in the safe state.
        /// </summary>
        private void AddParticlesInsideUnsafe(IEnumerable<IParticle> ps) {
            stats = null;
            foreach (var p in ps) { particles[p] = true; }
            sim.AddInside(ps);
        }
        public void AddParticlesOutside(IEnumerable<IParticle> ps) {
            if (safe) {
                stats = null;
                var realPS = new List<IParticle>(ps);
                foreach (var p in realPS) { particles[p] = true; }
                sim.AddOutside(realPS);
            } else {
                pendingAdds.Enqueue(() => AddParticlesOutside(ps));
            }
        }
        /// <summary>
        /// During Update the particle is only marked; the set collapses duplicate requests.
        /// ContainsParticle reports it as gone at once, and it is removed and destroyed after the
        /// step.
        /// </summary>
        public void RemoveParticle(IParticle p) {
            if (safe) {
                stats = null;
                particles.Remove(p);
                sim.Remove(p);
                p.Destroy();
            } else {
                pendingDeletes[p] = true;
            }
        }
        /// <summary>
        /// The particle is not destroyed, so it can be reused. There is no safety check; the caller
        /// is responsible.
        /// </summary>
        private void RemoveButDontDestroy(IParticle p) {
            particles.Remove(p);
            sim.Remove(p);
        }

		/// <summary>
		/// These dictionaries are used as sets; the bool values are always true.
		/// </summary>
		Dictionary<IParticle, bool> particles;
        FrameInterface sim;
		bool safe;
		ParticleStatistics stats;
        Queue<Action> pendingAdds;
        Dictionary<IParticle, bool> pendingDeletes;
        Dictionary<IEffectParticle, bool> particleEffects;
        Queue<IEffectParticle> pendingEffectRemoves;
        #endregion

        #region step P and render P

        /// <summary>
        /// Update runs in this order: compute gravity and collisions, update effects, particles and
        /// nebulae, maintain the simulation, dispatch collisions, then replay queued adds, deletes
        /// and effect removals.
        /// </summary>
        public void Update(float dt, Action<float, IParticle, IParticle> onCollision) {
            stats = null;
            safe = false;
            // The simulation's error tolerance scales with the player's size, and falls back to
            // size 1 when there is no player.
            float playerSize = GameState.Player != null ? GameState.Player.Size : 1.0f;
            sim.Calculate(Tweak.G, Tweak.FrameError * playerSize, queueCache);
            foreach (var pEffect in particleEffects.Keys) {
                pEffect.Update(dt);
            }
            foreach (var p in particles.Keys) {
                p.Update(dt);
            }
            Starfield.Update(dt);
            Background.Update(dt);
            sim.Maintain();
            //process collisions
            while (queueCache.Count > 0) {
                var tuple = queueCache.Dequeue();
                if (onCollision != null) {
                    onCollision(dt, tuple.Fst, tuple.Snd);
                }
            }
            //apply pending stuff
            safe = true;
            while (pendingAdds.Count > 0) { pendingAdds.Dequeue()(); }
            // Deletes run after adds, so a particle that is added and deleted in the same step
            // ends up removed.
            foreach (var p in pendingDeletes.Keys) {
                RemoveParticle(p);
            }
            pendingDeletes.Clear();
            while (pendingEffectRemoves.Count > 0) { RemoveEffectParticle(pendingEffectRemoves.Dequeue()); }
        }

        /// <summary>
        /// Statistics is computed lazily and cached until the next change sets stats to null.
        /// </summary>
        public ParticleStatistics Statistics {
            get {
                if (stats != null) { return stats; }
                stats = new ParticleStatistics(particles.Keys);
                return stats;
            }
        }
        /// <summary>
        /// Removes all the particles in the universe
        /// </summary>
        public void Clear() {
            // Clear must run in the safe state. Otherwise RemoveParticle only queues the removal,
            // the count never drops and the loop never ends.
            while (particles.Count > 0) { RemoveParticle(particles.Keys.First()); }
            while (particleEffects.Count > 0) { RemoveEffectParticle(particleEffects.Keys.First()); }
        }
        public bool ContainsParticle(IParticle p) {
            return particles.ContainsKey(p) && !pendingDeletes.ContainsKey(p);
        }
        public void Transport(Transportation t) {
            // Transport throws during Update.
            if (!safe) { throw new Exception("Cannot transport in unsafe state"); }
            foreach (var p in particles.Keys) { p.Transport(t); }
            foreach (var p in particleEffects.Keys) { p.Transport(t); }
            stats = null;
			// The simulation is maintained after every position has moved, before the camera and
			// nebulae follow.
			sim.Maintain();
			CosmosCamera.Transport(t);
			Starfield.Transport(t);
			Background.Transport(t);
        }
        /// <summary>
        /// Draw order is starfield, background, particles, then effects, so later layers draw over
        /// earlier ones.
        /// </summary>
        public void Draw(IRender cx) {
            GameState.KnownUniverse.Starfield.Draw(cx);
            GameState.KnownUniverse.Background.Draw(cx);
            foreach (var p in particles.Keys) {
                p.Draw(cx);
            }
            foreach (var p in particleEffects.Keys) {
                p.Draw(cx);
            }
        }
		#endregion
	}
}
