// Stand-in for Unity's Debug (UnityEngine): log lines to the console; the host reads them back in Engine.Logs ("Warning: "/"Error: " prefixes).
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		public static bool isDebugBuild => true;
		static void Write(string line) { Engine.Logs.Add(line); Console.WriteLine(line); }
		public static void Log(object message) => Write(message?.ToString() ?? "Null");
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Write("Warning: " + message);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Write("Error: " + message);
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception exception) => LogError(exception);
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
		public static void Break() { }
	}
}
