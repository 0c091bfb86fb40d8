// Stand-in for Unity's Time and Random (UnityEngine): a fixed step per frame that Engine.Frame advances, and a seedable generator.
namespace UnityEngine
{
	public static class Time
	{
		static float scaledDelta, unscaledDelta;
		static double total, unscaledTotal;
		internal static bool inFixed;
		internal static float levelLoadTime;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedTime { get; private set; }
		public static int frameCount { get; private set; }
		public static int renderedFrameCount => frameCount;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.333333f;
		public static float deltaTime => inFixed ? fixedDeltaTime : scaledDelta;
		public static float smoothDeltaTime => scaledDelta;
		public static float unscaledDeltaTime => unscaledDelta;
		public static float timeSinceLevelLoad => time - levelLoadTime;

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDelta = step;
			scaledDelta = step * timeScale;
			total += (double)step * timeScale;
			unscaledTotal += step;
			time = (float)total;
			unscaledTime = realtimeSinceStartup = (float)unscaledTotal;
			fixedTime = time;
		}

		internal static void Reset()
		{
			total = unscaledTotal = 0;
			time = unscaledTime = realtimeSinceStartup = fixedTime = scaledDelta = unscaledDelta = levelLoadTime = 0;
			frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; inFixed = false;
		}
	}

	public static class Random
	{
		static int seedValue;
		static System.Random rng = new System.Random(0);
		public static int seed { get => seedValue; set { seedValue = value; rng = new System.Random(value); } }
		public static float value => (float)rng.NextDouble();
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		public static Vector2 insideUnitCircle { get { float a = Range(0f, 2 * Mathf.PI), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); } }
		public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);
		public static Vector3 onUnitSphere { get { float z = Range(-1f, 1f), a = Range(0f, 2 * Mathf.PI), r = Mathf.Sqrt(1 - z * z); return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z); } }
		public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
	}
}
