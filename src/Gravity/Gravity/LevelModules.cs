/*
 * Static builders that nest Suite objects into one IZipLink per pattern. Random scales are drawn
 * once per call, so a shared inner suite such as lockIn or cyclonetoid has the same scale in every
 * slot that reuses it. Orbit slots differ only by their outer ScaleSuite wrapper, or by holding
 * the same instance directly. In most builders one slot, chosen by holeindex, holds a HoleSuite
 * instead. A holeindex outside the slot range leaves no hole.
 */
using System;
using System.Collections.Generic;

namespace Gravity
{
	public class LevelModules
	{
		/// <summary>
		/// Builds ringCount randomly scaled rings around miniCenter and wraps them once as lockIn.
		/// It then fills satelliteCount slots around uberCenter with rescaled copies of lockIn,
		/// plus an optional hole sized from lockIn.Mass / π.
		/// </summary>
		public static IZipLink RingSatelliteHole(Suite uberCenter, Suite miniCenter, Suite rings, int holeindex, int satelliteCount, int ringCount)
		{
			var secondaryorbits = new List<Suite>();

			var ringlist = new List<Suite>();
			for(int i = 0; i < ringCount; i++)
			{
				ringlist.Add(new ScaleSuite(GameState.QuadraticRandRange(0.1f, 0.9f), rings));
			}

			var lockIn = new ScaleSuite(GameState.QuadraticRandRange(0.6f, 0.85f), new ThunkSuite(new RingSuite(0.2f, 0.1f, miniCenter, ringlist)));
			for(int i = 0; i < satelliteCount; i++)
			{
				if(i == holeindex)
				{
					secondaryorbits.Add(new HoleSuite(lockIn.Mass / (float)Math.PI));
				}
				else
				{
					secondaryorbits.Add(new ScaleSuite(GameState.RandRange(0.6f, 1f), lockIn));
				}
			}

			return new SuiteZipLink(new RingSuite(0.1f, 0.3f, uberCenter, secondaryorbits), RingSuite.RingGalaxyTolerance(0.22500001f, 0.3f, 8));
		}

		/// <summary>
		/// Builds a two-level nest. Each of 6 mid suites holds a random number of scaled rings
		/// around miniCenter, and all 6 orbit midCenter. That nest fills 8 slots around uberCenter,
		/// and the caller's hole replaces slot holeindex.
		/// </summary>
		public static IZipLink RingEmbeddedSatellites(Suite uberCenter, Suite midCenter, Suite miniCenter, Suite rings, int holeindex, Suite hole)
		{
			var secondaryorbits = new List<Suite>();

			var ringlist2 = new List<Suite>();
			for(int j = 0; j < 6; j++)
			{
				var ringlist = new List<Suite>();
				int count = GameState.RandRange(3, 6);
				for(int i = 0; i < count; i++)
				{
					ringlist.Add(new ScaleSuite(GameState.QuadraticRandRange(0.5f, 0.9f), rings));
				}

				ringlist2.Add(new ScaleSuite(GameState.QuadraticRandRange(0.4f, 0.9f), new ThunkSuite(new RingSuite(0.25f, 0.28f, miniCenter, ringlist))));
			}

			var lockIn = new ScaleSuite(GameState.QuadraticRandRange(0.4f, 0.95f), new ThunkSuite(new RingSuite(0.2f, 0.37f, midCenter, ringlist2)));
			for(int i = 0; i < 8; i++)
			{
				if(i == holeindex)
				{
					secondaryorbits.Add(hole);
				}
				else
				{
					secondaryorbits.Add(new ScaleSuite(GameState.RandRange(0.6f, 1f), lockIn));
				}
			}

			return new SuiteZipLink(new RingSuite(0.18f, 0.3f, uberCenter, secondaryorbits), RingSuite.RingGalaxyTolerance(0.285f, 0.3f, 8));
		}

		/// <summary>
		/// Makes particleCount small parts scaled between 0.07 and 0.2 and cloudCount clouds scaled
		/// between 0.08 and 1. The second CycloneZipLink argument is 1 - centerSize, so the default
		/// 0.9 gives 0.1.
		/// </summary>
		public static IZipLink Cyclone(Suite parts, Suite clouds, float centerSize = .9f, int particleCount = 20, int cloudCount = 2)
		{
			var suites = new List<Suite>();
			for(int i = 0; i < particleCount; i++)
			{
				suites.Add(new ScaleSuite(GameState.QuadraticRandRange(0.07f, 0.2f), parts));
			}

			for(int i = 0; i < cloudCount; i++)
			{
				suites.Add(new ScaleSuite(GameState.QuadraticRandRange(0.08f, 1f), clouds));
			}

			return new CycloneZipLink(centerSize, 1f - centerSize, suites);
		}

		public static IZipLink DoubleCyclone(Suite center, Suite rings, int outerCount, int innerCount, Action trigger)
		{
			var outerlist = new List<Suite>();

			var temp = new List<Suite>();
			for(int i = 0; i < innerCount; i++)
			{
				temp.Add(new ScaleSuite(GameState.QuadraticRandRange(0.1f, 1f), rings));
			}

			// A single cyclone instance, carrying the trigger action, is built and added
			// outerCount times. Every outer slot therefore shares the same random scale and inner
			// rings.
			var cyclonetoid = new ThunkSuite(new ScaleSuite(GameState.QuadraticRandRange(0.7f, 0.85f), new CycloneSuite(0.1f, 0.2f, center, temp)), trigger);

			for(int i = 0; i < outerCount; i++)
			{
				outerlist.Add(cyclonetoid);
			}

			return new CycloneZipLink(0.6f, 0.25f, outerlist);
		}

		/// <summary>
		/// Like RingSatelliteHole, but with a fixed 15 inner rings in a CycloneSuite and 8 slots.
		/// Non-hole slots hold lockIn itself rather than rescaled wrappers.
		/// </summary>
		public static IZipLink ClusterRing(Suite uberCenter, Suite miniCenter, Suite rings, int holeindex)
		{
			var secondaryorbits = new List<Suite>();
			var inners = new List<Suite>();

			for(int i = 0; i < 15; i++)
			{
				inners.Add(new ScaleSuite(GameState.QuadraticRandRange(0.1f, 0.8f), rings));
			}


			var lockIn = new ScaleSuite(GameState.QuadraticRandRange(0.8f, 0.85f), new ThunkSuite(new CycloneSuite(0.15f, 0.2f, miniCenter, inners)));
			for(int i = 0; i < 8; i++)
			{
				if(i == holeindex)
				{
					secondaryorbits.Add(new HoleSuite(lockIn.Mass / (float)Math.PI));
				}
				else
				{
					secondaryorbits.Add(lockIn);
				}
			}

			return new SuiteZipLink(new RingSuite(0.04f, 0.25f, uberCenter, secondaryorbits), RingSuite.RingGalaxyTolerance(0.2f, 0.25f, 8));
		}

		public static IZipLink Spiros(Suite center, Suite particles, int holeindex)
		{
			var orbits1 = new List<Suite>();
			for(int i = 0; i < 20; i++)
			{
				// Linear scales from 1/30 up to 20/30, about 0.033 to 0.667.
				orbits1.Add(new ScaleSuite((i + 1) * (1.0f/30f), particles));
			}
			
			var spiro1 = new ThunkSuite(new SpirographSuite(0.01f, 0.15f, center, orbits1, 63, 42, 82f, 3));

			var orbits2 = new List<Suite>();
			for(int i = 0; i < 8; i++)
			{
				if(i == holeindex)
				{
					// The hole is sized from spiro1.Mass / π and wrapped at scale 0.9. The other
					// seven slots hold spiro1 at scale 0.6.
					orbits2.Add(new ScaleSuite(0.9f, new HoleSuite(spiro1.Mass / (float)Math.PI)));
				}
				else
				{
					orbits2.Add(new ScaleSuite(0.6f, spiro1));
				}
			}

			return new SuiteZipLink(new SpirographSuite(0.01f, 0.15f, center, orbits2, 63, 42, 82f, 2), RingSuite.RingGalaxyTolerance(0.24000001f, 0.4f, 8));
		}
	}
}
