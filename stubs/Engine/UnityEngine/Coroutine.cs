// Stand-in for the Unity engine's coroutines and yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		/// <summary>True while a coroutine yielding this must keep waiting.</summary>
		internal virtual bool KeepWaiting
		{
			get { return false; }
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		private readonly float until;

		public WaitForSeconds(float seconds)
		{
			until = Time.time + seconds;
		}

		internal override bool KeepWaiting
		{
			get { return Time.time < until; }
		}
	}

	/// <summary>
	/// A coroutine yielding this resumes on the next frame's coroutine pass, not at the end of the
	/// current frame as in Unity.
	/// </summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		private readonly MonoBehaviour owner;
		private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		private object waitingOn;
		private int resumeFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal override bool KeepWaiting
		{
			get { return !done; }
		}

		internal bool Runs(IEnumerator routine)
		{
			return stack.Contains(routine);
		}

		internal void Stop()
		{
			done = true;
			stack.Clear();
			owner.coroutines.Remove(this);
		}

		/// <summary>Runs the routine to its next yield, unless what it waits on is not ready.</summary>
		internal void Step()
		{
			if (done)
			{
				return;
			}
			if (waitingOn is YieldInstruction instruction && instruction.KeepWaiting)
			{
				return;
			}
			if (waitingOn != null && !(waitingOn is YieldInstruction) && Time.frameCount < resumeFrame)
			{
				return;
			}
			waitingOn = null;
			while (stack.Count > 0 && !done)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (System.Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (done)
				{
					return;
				}
				if (!moved)
				{
					stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				if (current is YieldInstruction yi && !yi.KeepWaiting && !(yi is WaitForEndOfFrame))
				{
					waitingOn = new object();
					resumeFrame = Time.frameCount + 1;
					return;
				}
				waitingOn = current ?? new object();
				resumeFrame = Time.frameCount + 1;
				return;
			}
			if (!done)
			{
				Stop();
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Always true here, so every operation counts as finished at once; Unity reports false
		/// until the work completes.
		/// </summary>
		public bool isDone { get; } = true;
	}
}
