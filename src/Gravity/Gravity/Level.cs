/*
 * A level supplies the player, sets up GameState, and is updated each frame.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;

namespace Gravity
{
	public abstract class Level
	{
		public abstract Playertoid GetPlayertoid();

		public abstract void Initialize();

		public abstract void Update();
	}

	public class LevelStar : Level
	{
		public override Playertoid GetPlayertoid()
		{
			return new Playertoid(1000, 10f, 1f, new Vector2(200, 0), Vector2.Zero);
		}

		/// <summary>
		/// Installs a Zipper over an empty link list, then adds one star particle at the origin
		/// with zero velocity. Its mass is 40000 and its last argument is sqrt(4000), about 63.2.
		/// </summary>
		public override void Initialize()
		{
			GameState.Zipper = new Zipper(Cosmos());
	        GameState.KnownUniverse.AddParticle(StarParticle.New(new InertialFrame(new Vector2(0, 0), new Vector2(0, 0)), 40000f, (float)System.Math.Sqrt(4*1000)));
		}

		IEnumerable<IZipLink> Cosmos()
		{
			return new List<IZipLink>();
		}

		public override void Update()
		{
		}
	}
}
