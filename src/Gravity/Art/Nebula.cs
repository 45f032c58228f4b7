using System;
using System.Collections.Generic;
using Framework.Graphics;
using Framework.Widgets;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Gravity
{
	/// <summary>
	/// A drifting multi-layer space cloud, each layer being an outer
	/// approximation of a ellipse, repeated texture
	/// </summary>
	public class Nebula
	{

		#region SpaceBackdrops

		/// <summary>
		/// Used for different backdrops in background, which spontaneously
		/// morph from one backdrop to another
		/// </summary>
		public abstract class SpaceBackdrop
		{
			/// <summary>
			/// Texture for this spatial cloud
			/// </summary>
			protected Texture2D texture;

			/// <summary>
			/// Obtain the next nebula to be spawned
			/// </summary>
			/// <returns>The nebula</returns>
			public abstract SpaceBackdrop Next();

			/// <summary>
			/// Initial texture
			/// </summary>
			public Texture2D Texture
			{
				get {return texture; }
			}

			/// <summary>
			/// The typical color
			/// </summary>
			public virtual Vector4 Color
			{
				// Alpha always starts at 0, so a new wisp is invisible until its Fade raises it in
				// Wisp.Update.
				get {
					return new Vector4(
						GameState.RandRange(0, 1),
						GameState.RandRange(0, 1),
						GameState.RandRange(0, 1),
						0);
				}
			}

			/// <summary>
			/// Ratio of scale to camera at which backdrop appears
			/// </summary>
			public virtual float RatioThreshold
			{
				// Nebula.Update replaces a wisp once its Scale divided by CosmosCamera.Radius
				// drops below this. For example, scale 6 with radius 3 gives 2, which is under 3,
				// so it triggers.
				get { return 3f; }
			}

			/// <summary>
			/// Speed at which backdrop disappears
			/// </summary>
			public virtual float FadeOutSpeed
			{
				get { return 1f; }
			}

			/// <summary>
			/// Speed at which backdrop appears
			/// </summary>
			public virtual float FadeInSpeed
			{
				get { return 0.333f; }
			}

			/// <summary>
			/// How quickly backdrop spins
			/// </summary>
			public virtual float RotationSpeed
			{
				get { return 1.0f/4.0f; }
			}

		}

		/// <summary>
		/// Invisible backdrop, for the periods between the stars and nebulae
		/// </summary>
		public class Emptiness : SpaceBackdrop
		{
			public Emptiness()
			{
				texture = Textures.BackgroundWisps;
			}

			public override SpaceBackdrop Next()
			{
				float rand = GameState.RandRange(0, 1);

				// This stays empty 92% of the time, gives Smooth 2%, Veins 3% and Rough 3%.
				// Returning this reuses the same instance for the next wisp.
				if (rand < .92)
					return this;
				else if (rand < .94f)
					return new SmoothNebula();
				else if (rand < .97f)
					return new VeinNebula();
				else
					return new RoughNebula();
			}

			public override float FadeInSpeed
			{
				get { return 0.4f; }
			}

			public override float FadeOutSpeed
			{
				get { return 1.3f; }
			}
		}

		/// <summary>
		/// The infinite-distance stars
		/// </summary>
		public class StarField : SpaceBackdrop
		{
			public StarField()
			{
				texture = GameState.Choose(Textures.Starfield,
					Textures.Starfield2, Textures.Starfield3);
			}

			/// <summary>
			/// A starfield chain always continues with this same instance, so every later wisp uses
			/// the same texture.
			/// </summary>
			public override SpaceBackdrop Next()
			{
				return this;
			}

			public override Vector4 Color
			{
				get {
					return new Vector4(1, 1, 1, 0);
				}
			}

			public override float RatioThreshold
			{
				get { return 3f; }
			}

			public override float FadeInSpeed
			{
				get { return 0.666f;}
			}

			public override float FadeOutSpeed
			{
				get { return 8f; }
			}

			public override float RotationSpeed
			{
				get { return 1.0f/20.0f; }
			}
		}

		/// <summary>
		/// The seed star of the infinite plane of stars which never fades even if offscreen
		/// </summary>
		public class StarFieldSeed : StarField
		{
			public StarFieldSeed()
			{
				texture = Textures.Starfield;
			}
		}

		/// <summary>
		/// Smooth
		/// </summary>
		public class SmoothNebula : SpaceBackdrop
		{
			/// <summary>
			/// A nice blob of colored nebula
			/// </summary>
			public SmoothNebula()
			{
				texture = Textures.BackgroundSmoothNebula;
			}

			public override SpaceBackdrop Next()
			{
				// Smooth begets Veins or Rough

				float rand = GameState.RandRange(0, 1);

				// Veins 70%, Rough 20%, Emptiness 10%.
				if (rand < .7f)
					return new VeinNebula();
				else if (rand < .9f)
					return new RoughNebula();
				else
					return new Emptiness();
			}
		}

		/// <summary>
		/// Rough
		/// </summary>
		public class RoughNebula : SpaceBackdrop
		{
			/// <summary>
			/// A nice blob of colored nebula
			/// </summary>
			public RoughNebula()
			{
				texture = Textures.BackgroundRoughNebula;
			}

			public override SpaceBackdrop Next()
			{
				// Rough begets Rough
				// Rough begets Smooth or Veins or Vortex
				float rand = GameState.RandRange(0, 1);

				// Stays Rough 68%, Smooth 8%, Veins 8%, Vortex 6%, Emptiness 10%.
				if (rand < .68f)
					return this;
				else if (rand < .76f)
					return new SmoothNebula();
				else if (rand < .84f)
					return new VeinNebula();
				else if (rand < .9f)
					return new VortexNebula();
				else
					return new Emptiness();
			}

			public override float RatioThreshold
			{
				get { return 0.5f; }
			}
		}

		public class VeinNebula : SpaceBackdrop
		{
			public VeinNebula()
			{
				texture = Textures.BackgroundVeins;
			}

			public override SpaceBackdrop Next()
			{
				float rand = GameState.RandRange(0, 1);

				// Smooth 40%, Vortex 10%, Galaxy 15%, Stars 15%, Rough 10%, Emptiness 10%.
				if (rand < .4f)
					return new SmoothNebula();
				else if (rand < .5f)
					return new VortexNebula();
				else if (rand < .65f)
					return new GalaxyNebula();
				else if (rand < .8f)
					return new StarsNebula();
				else if (rand < .9f)
					return new RoughNebula();
				else
					return new Emptiness();
			}
		}

		public class GalaxyNebula : SpaceBackdrop
		{
			public GalaxyNebula()
			{
				texture = Textures.BackgroundGalaxy;
			}

			public override SpaceBackdrop Next()
			{
				return new Emptiness();
			}

			public override float RatioThreshold
			{
				get { return 0.2f; }
			}

			public override float FadeOutSpeed
			{
				get { return 0.1f; }
			}
		}

		public class StarsNebula : SpaceBackdrop
		{
			public StarsNebula()
			{
				texture = Textures.BackgroundStars;
			}

			public override SpaceBackdrop Next()
			{
				float rand = GameState.RandRange(0, 1);

				// Emptiness 75%, Vortex 15%, stays Stars 10%.
				if (rand < .75f)
					return new Emptiness();
				else if (rand < .9)
					return new VortexNebula();
				else
					return this;
			}

			public override float RatioThreshold
			{
				get { return 0.2f; }
			}

			public override float FadeOutSpeed
			{
				get { return 0.1f; }
			}
		}

		// Vortex begets most things
		public class VortexNebula : SpaceBackdrop
		{
			public VortexNebula()
			{
				texture = Textures.BackgroundVortex;
			}

			public override SpaceBackdrop Next()
			{
				// Vortex begets Galaxy or Rough or Smooth or Vortex
				float rand = GameState.RandRange(0, 1);

				// Galaxy 25%, Rough 25%, Smooth 20%, Vortex 30%.
				if (rand < .25)
					return new GalaxyNebula();
				else if (rand < .5f)
					return new RoughNebula();
				else if (rand < .7f)
					return new SmoothNebula();
				else
					return new VortexNebula();
			}
		}

		// Only in seed background
		public class RoughNebulaSaturated : RoughNebula
		{
			public RoughNebulaSaturated()
			{
				texture = Textures.BackgroundRoughNebula;
			}

			public override Vector4 Color
			{
				get
				{
					// Red and blue fall in [0.4, 1] and green in [0.3, 1], which keeps the colors
					// brighter than the base random color.
					return new Vector4(
						.4f + .6f * GameState.RandRange(0, 1),
						.3f + .7f * GameState.RandRange(0, 1),
						.4f + .6f * GameState.RandRange(0, 1), 0);
				}
			}
		}

		/// <summary>
		/// BIG FUCKING NEBULA AT START
		/// </summary>
		public class SplashSeed : SpaceBackdrop
		{
			int count;

			public SplashSeed(int count)
			{
				// Nebula.Draw skips wisps with a null texture, so splash seeds take up slots
				// without drawing anything.
				texture = null;
				this.count = count;
			}

			public override SpaceBackdrop Next()
			{
				// The prefix decrement also changes this.count. A seed of 2 yields seeds of 1 and
				// then 0, and only after that a RoughNebulaSaturated.
				if (count > 0)
					return new SplashSeed(--count);
				else
					return new RoughNebulaSaturated();
			}
		}

		/// <summary>
		/// Credits background handling
		/// </summary>
		public class CreditsNebula : StarsNebula
		{
			public CreditsNebula()
			{

			}

			/// <summary>
			/// Returning itself keeps the credits backdrop repeating for as long as the chain runs.
			/// </summary>
			public override SpaceBackdrop Next()
			{
				return this;
			}
		}

		#endregion

		// Structure that defines a wisp
		class Wisp
		{
			public Vector4 Color;
			public Vector2 Position;
			public Vector2 Velocity;
			public float Scale;
			public float Rotation;
			public float RotationInc;
			public float Fade;
			public float Distance;
			public SpaceBackdrop Backdrop;

			public Wisp(float scale, float rotation, float distance, Vector2 position, SpaceBackdrop backdrop)
			{
				Scale = scale;
				Position = position;
				// Drift is proportional to scale, so it looks the same at every size. Each axis
				// moves at up to 5% of scale per second.
				Velocity = new Vector2(GameState.RandRange(-1, 1),
					GameState.RandRange(-1, 1)) * scale * 0.05f;
				Rotation = rotation;
				RotationInc = GameState.RandRange(-1, 1) * backdrop.RotationSpeed;
				Color = backdrop.Color;
				Fade = 0;
				Distance = distance;
				Backdrop = backdrop;
			}

			public void Update(float dt)
			{
				// Fade is a signed rate: positive fades in and negative fades out. Alpha is
				// clamped to [0, 0.7].
				Color.W += Fade * dt;

				// Clamp color
				if (Color.W < 0)
					Color.W = 0;
				else if (Color.W > 0.7f)
					Color.W = 0.7f;

				Position += Velocity * dt;
				Rotation += RotationInc * dt;
			}

			public float GetRatioThreshold()
			{
				return Backdrop.RatioThreshold;
			}

			public float GetFadeOutSpeed()
			{
				return Backdrop.FadeOutSpeed;
			}

			public float GetFadeInSpeed()
			{
				return Backdrop.FadeInSpeed;
			}
		}

		/// <summary>
		/// Ordered from smallest to largest, with the newest and biggest wisp last. Update and Draw
		/// both rely on this order.
		/// </summary>
		List<Wisp> clouds = new List<Wisp>();
		TexturedQuad shape =
			new TexturedQuad(new Vector2(-0.5f, -0.5f), new Vector2(0.5f, 0.5f));
		SpaceBackdrop nextOverride;
		int count;
		float orderMin, orderMax;
		float distanceMin, distanceMax;

		/// <summary>
		/// Create a nebula cloud of a later scale and variance
		/// </summary>
		/// <param name="count">Number of wisps in the nebula</param>
		/// <param name="orderMin">Minimum increase in scale</param>
		/// <param name="orderMax">Maximum increase in scale</param>
		/// <param name="initialScale">Scale to start at</param>
		/// <param name="distanceMin">Minimum distance of a wisp</param>
		/// <param name="distanceMax">Maximum distance of a wisp</param>
		/// <param name="seed">Backdrop to use as a seed</param>
		public Nebula(int count, float orderMin, float orderMax,
			float initialScale, float distanceMin, float distanceMax,
			SpaceBackdrop seed)
		{
			this.count = count;
			this.orderMin = orderMin;
			this.orderMax = orderMax;
			this.distanceMin = distanceMin;
			this.distanceMax = distanceMax;

			nextOverride = null;

			float scale = initialScale;
			SpaceBackdrop backdrop = seed;

			// Each wisp is larger than the previous one by a random factor in [orderMin,
			// orderMax]. For example, start 1 with factors 2 to 3 gives roughly 1, 2.5, 6.
			for (int i = 0; i < count; i++)
			{
				Vector4 test = backdrop.Color;

				// Construct a wisp
				clouds.Add(SpawnWisp(scale, backdrop));

				scale *= GameState.RandRange(orderMin, orderMax);

				backdrop = backdrop.Next();
			}
		}

		/// <summary>
		/// Similar to calling Next() on the seed, this set the next backdrop
		/// change to use a certain specified type of backdrop instead
		/// </summary>
		/// <param name="next">The next backdrop to be used</param>
		public void SetNext(SpaceBackdrop next)
		{
			nextOverride = next;
		}

		private Wisp SpawnWisp(float scale, SpaceBackdrop backdrop)
		{
			// The wisp is placed anywhere within ±scale on each axis, so larger wisps spread
			// wider.
			float bound = scale;

			return new Wisp(scale, GameState.RandRange(0, 2 * (float)Math.PI),
				GameState.RandRange(distanceMin, distanceMax),
				new Vector2(
					GameState.RandRange(-bound, bound),
					GameState.RandRange(-bound, bound)),
				backdrop);
		}

		private void _Draw(GraphicsDevice device)
		{
			shape.Draw(device);
		}

		/// <summary>
		/// Update the nebula wisps
		/// </summary>
		/// <param name="dt">Change in time</param>
		public void Update(float dt)
		{
			// Update wisps
			foreach (Wisp wisp in clouds)
				wisp.Update(dt);

			// Remove or add wisps
			for (int i = 0; i < clouds.Count; )
			{
				// If it's too dim, remove it
				if (clouds[i].Fade < 0 && clouds[i].Color.W <= 0)
				{
					// i is not advanced here because RemoveAt shifts the next wisp into slot i.
					clouds.RemoveAt(i);
				}
				// If the scale is too small and its opaque enough, add next nebula
				else if (clouds[i].Fade >= 0 && clouds[i].Scale /
					CosmosCamera.Radius < clouds[i].GetRatioThreshold())
				{
					SpaceBackdrop backdrop;

					// Get backdrop
					if (nextOverride != null)
						backdrop = nextOverride;
					else
						backdrop = clouds[clouds.Count - 1].Backdrop.Next();

					// The override is used for one spawn only.
					nextOverride = null;

					// Fade it out
					clouds[i].Fade = clouds[i].GetFadeOutSpeed() *
						-1 * CosmosCamera.Radius / clouds[i].Scale;

					// Spawn a new nebula
					Wisp spawn = SpawnWisp(
						clouds[clouds.Count - 1].Scale * GameState.RandRange(orderMin, orderMax),
						backdrop);
					spawn.Fade = spawn.GetFadeInSpeed();
					clouds.Add(spawn);

					i++;
				}
				else
				{
					i++;
				}
			}
		}

		/// <summary>
		/// Draw the cloud
		/// </summary>
		/// <param name="renderer">Rendering context</param>
		public void Draw(IRender renderer)
		{
			Matrix temp = renderer.WorldMatrix;

			// Reversed so the largest wisps draw first and smaller ones over them. It is reversed
			// back afterward to keep the order Update expects.
			clouds.Reverse();

			foreach (Wisp wisp in clouds)
			{
				if (wisp.Backdrop.Texture != null)
				{
					renderer.Texture = wisp.Backdrop.Texture;
					shape.Color = new Color(wisp.Color);
					// This is parallax. The position shifts toward the camera by (1 - 1/Distance):
					// Distance 1 stays put, and Distance 2 moves halfway, so it follows the camera
					// more.
					renderer.WorldMatrix =
						Matrix.CreateScale(wisp.Scale) *
						Matrix.CreateRotationZ(wisp.Rotation) *
						Matrix.CreateTranslation(
							Framework.Utils.MakeVector3(wisp.Position +
							(CosmosCamera.Position - wisp.Position) *
							(1 - 1 / wisp.Distance))) * temp;
					renderer.Draw(_Draw);
				}
			}

			clouds.Reverse();

			renderer.WorldMatrix = temp;
		}

		/// <summary>
		/// Transport nebula clouds
		/// </summary>
		/// <param name="t">Transport parameters</param>
		public void Transport(Transportation t)
		{
			// Transport clouds...
			for (int i = 0; i < clouds.Count; i++)
			{
				clouds[i].Scale *= t.Scale;
				clouds[i].Position = clouds[i].Position * t.Scale + t.DPosition;
				clouds[i].Velocity = clouds[i].Velocity * t.Scale + t.DVelocity;
			}
		}

		/// <summary>
		/// Resize nebula (without moving stuff)
		/// </summary>
		/// <param name="scale">Scale to resize by</param>
		public void Resize(float scale)
		{
			// Same as Transport, but without adding position or velocity offsets.
			for (int i = 0; i < clouds.Count; i++)
			{
				clouds[i].Scale *= scale;
				clouds[i].Position = clouds[i].Position * scale;
				clouds[i].Velocity = clouds[i].Velocity * scale;
			}
		}
	}
}
