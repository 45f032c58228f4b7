using System;
using System.Collections.Generic;
using Framework.Graphics;
using Framework.Widgets;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Gravity
{
	/// <summary>
	/// Center of mass particle
	/// </summary>
	public class CloudParticle : ParticleBase, IFactoryItem
	{
		const float kFadeTime = 1.0f;
		const float kMaxAlpha = 0.68f;

		/// <summary>
		/// Instances are pooled. Destroy hands them back, and New must reset every field because a
		/// reused particle keeps its old state.
		/// </summary>
		static Factory<CloudParticle> Factory = new Factory<CloudParticle>(MemoryPoolSizes.CloudParticle,
			delegate () { return new CloudParticle(); });
		static readonly float RootPi = (float)Math.Sqrt(Math.PI);

		int pooldex;
		float alpha;

		public int Pooldex
		{ get { return pooldex; } set { pooldex = value; } }

		private CloudParticle()
		{
			mChildren = new List<Framework.Widgets.Object>();
		}

		/// <summary>
		/// Construct a new cloud particle
		/// </summary>
		/// <param name="frame">Frame to reference</param>
		/// <param name="mass">Mass of the particle</param>
		/// <param name="size">Size of the particle</param>
		/// <param name="theta">Initial orientation</param>
		public static CloudParticle New(InertialFrame frame,
			float mass, float size, float theta)
		{
			CloudParticle c = CloudParticle.Factory.Create();
			c.ObjectInit();
			c.ParticleBaseInit(frame, mass, size);
			// Reset so a reused particle fades in from nothing again.
			c.alpha = 0;
			c.visual = ParticleVisualStrategy.New(
				ParticleTypeVisuals.CloudVisualStrategy(theta,
					new Vector4(1, 1, 1, 1)));
			c.AddObject(c.visual);
			c.SetFlag(ObjectFlags.NoInternalDraw);

			return c;
		}

		/// <summary>
		/// Construct a mimic
		/// </summary>
		/// <returns>Returns a ParticleMimic</returns>
		public override ParticleMimic CreateMimic(float alphavel)
		{
			return ParticleMimic.New(frame, lastField, size, ClaimVisual(), alpha, alphavel);
		}

		/// <summary>
		/// Update particle
		/// </summary>
		/// <param name="dt">Change in time</param>
		public override void Update(float dt)
		{
			base.Update(dt);

			// Fade in only
			if (alpha < kMaxAlpha)
				alpha += 2 * dt;
		}

		/// <summary>
		/// Handle particle-warp collision
		/// </summary>
		/// <param name="other">Particle to collide with</param>
		/// <param name="dt">Change in time since the collision began</param>
		public override void Collide(IParticle other, float dt)
		{
			float distance = (Position - other.Position).Length();
			// Density is mass over the area of a disk of radius size.
			float myDensity = mass / ((float)Math.PI * size * size);

			// Interactions with other cloud particles are handled separately
			if (other is CloudParticle)
			{
				float otherDensity = other.Mass / ((float)Math.PI * other.Size * other.Size);

				// Absorb only when the other cloud lies wholly inside this one and is less dense
				// by the tweak factor.
				if (distance + other.Size < Size &&
						otherDensity < Tweak.CloudAbsorbtionDensityThreshold * myDensity)
				{
					// Add velocity
					frame.Velocity = (mass * frame.Velocity + other.Mass * other.Velocity) / (mass + other.Mass);

					// Remove other cloud
					GameState.KnownUniverse.AddEffectParticle((other as
						CloudParticle).CreateMimic(-1 / Tweak.CloudFadeOutTime));
					GameState.KnownUniverse.RemoveParticle(other);
				}
			}
		// This part generically deals with all other-type particles
			else
			{
				float overlapArea = Framework.Utils.
					CircleIntersectionArea(Size, other.Size, distance);
				Vector2 velocityDifference = other.Velocity - Velocity;
				// Drag scales with the smaller density, the overlap area and the relative
				// velocity. Equal and opposite forces go to the two particles.
				Vector2 dragForce = -Math.Min(myDensity,
					other.Mass / ((float)Math.PI * other.Size * other.Size))
					* overlapArea * Tweak.CloudDragCoefficient * velocityDifference;

				other.ApplyField(GField.Flat(dragForce / other.Mass));
				ApplyField(GField.Flat(-dragForce / Mass));
			}
		}

		/// <summary>
		/// Draw cloud
		/// </summary>
		/// <param name="renderContext">Rendering context</param>
		public override void Draw(IRender renderContext)
		{
			float oldalpha = renderContext.Alpha;

			// Scaled for this particle and its children only, then restored so later draws are
			// unaffected.
			renderContext.Alpha *= alpha;

			base.Draw(renderContext);

			renderContext.Alpha = oldalpha;
		}

		protected override void _Draw(GraphicsDevice device)
		{
		}

		public override void Transport(Transportation t)
		{
			base.Transport(t);
		}

		public override void Destroy()
		{
			base.Destroy();

			// Returned to the pool only after base cleanup, so a reused instance starts from a
			// destroyed state.
			Factory.Return(this);
		}
	}
}
