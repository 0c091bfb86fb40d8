// Stand-in for Unity's Debug (UnityEngine): log lines to the console; the host reads them back in Engine.Logs ("Warning: "/"Error: " prefixes).
using System;

namespace UnityEngine
{

	public static class Debug
	{
		static void Write(string line) { Engine.Logs.Add(line); Console.WriteLine(line); }
		public static void Log(object message) => Write(message?.ToString() ?? "Null");
		public static void LogWarning(object message) => Write("Warning: " + message);
		public static void LogError(object message) => Write("Error: " + message);
	}
}
