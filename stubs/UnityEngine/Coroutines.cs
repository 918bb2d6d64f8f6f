// Stand-in for the Unity engine: yield instructions, Coroutine and AsyncOperation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal bool _done;
		internal object _wait;      // what the coroutine waits for (see EngineHost.Ready)
		internal double _until;     // WaitForSeconds: game time; otherwise the frame to resume in
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool _done;
	}
}
