// Stand-in for Unity's Input (UnityEngine): keys that the host sets.
// Host API: Input.SetKey(KeyCode, bool). GetKeyDown/GetKeyUp are true in the frame where the
// state changed from the previous frame; touches are delivered by the host with SendMessage, as DESIGN.md says.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();

		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !previous.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && previous.Contains(key);

		internal static void EndFrame() { previous.Clear(); previous.UnionWith(keys); }
		internal static void Reset() { keys.Clear(); previous.Clear(); }
	}
}
