namespace Gravity
{
	/// <summary>
	/// These are read when each static Factory is built, so changes must be made before the first
	/// particle of that type exists.
	/// </summary>
	class MemoryPoolSizes
	{
		/// <summary>
		/// How big these memory pools are allocated on construction
		/// </summary>
		public static int
			RockParticle = 512,
			CloudParticle = 512,
			FrameLeaf = 512,
			FrameBranch = 512,
			Fragment = 512,
			StarParticle = 512,
			SolarGasParticle = 512;
	}
}
