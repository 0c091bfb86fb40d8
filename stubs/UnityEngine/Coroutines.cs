// Stand-in for Unity's coroutine yield types (UnityEngine): YieldInstruction, Coroutine, WaitForSeconds/FixedUpdate/EndOfFrame, AsyncOperation, WWW (no network: done at once with an error).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, stopped;
		internal Engine.Wait kind;
		internal object wait;
		internal int frame;
		internal float until;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class WWW : System.IDisposable
	{
		public WWW(string url) { }
		public bool isDone => true;
		public string error => "no network";
		public Texture2D texture => null;
		public void Dispose() { }
	}
}
