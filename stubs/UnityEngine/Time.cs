// Stand-in for Unity's Time and Random (UnityEngine): a fixed step per frame that Engine.Frame advances, and a seedable generator.
namespace UnityEngine
{
	public static class Time
	{
		static float scaledDelta;
		static double total, unscaledTotal;
		internal static bool inFixed;
		public static float time { get; private set; }
		/// <summary>
		/// Counts the summed frame steps, not wall-clock time as Unity does.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static int renderedFrameCount => frameCount;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float deltaTime => inFixed ? fixedDeltaTime : scaledDelta;
		public static float smoothDeltaTime => scaledDelta;

		internal static void Advance(float step)
		{
			frameCount++;
			scaledDelta = step * timeScale;
			total += (double)step * timeScale;
			unscaledTotal += step;
			time = (float)total;
			realtimeSinceStartup = (float)unscaledTotal;
		}

		internal static void Reset()
		{
			total = unscaledTotal = 0;
			time = realtimeSinceStartup = scaledDelta = 0;
			frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; inFixed = false;
		}
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0, so every run draws the same numbers; Unity seeds its generator
		/// differently at each launch.
		/// </summary>
		static System.Random rng = new System.Random(0);
		public static int seed { set => rng = new System.Random(value); }
		public static float value => (float)rng.NextDouble();
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
	}
}
