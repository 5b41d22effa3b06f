// Stand-in for the Unity engine (not Unity's code): coroutines, the yield instructions they wait
// on, and Invoke timers, run by Host.Step.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// <summary>Waits seconds of scaled time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	/// <summary>Resumes after this frame's OnGUI, before its destroys.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>A coroutine that yields it waits until isDone.</summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	/// <summary>A coroutine that yields it waits while keepWaiting, as for a nested IEnumerator.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	/// <summary>A running coroutine: a stack of IEnumerators and what the top one waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly string m_Name;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal float m_Until;
		internal int m_Frame;
		internal bool m_Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			m_Owner = owner;
			m_Name = name;
			m_Stack.Push(routine);
		}
	}

	public static partial class Host
	{
		static readonly List<Coroutine> s_Routines = new List<Coroutine>();
		static List<Coroutine> s_EndOfFrame = new List<Coroutine>();
		static readonly List<Timer> s_Timers = new List<Timer>();

		sealed class Timer
		{
			internal MonoBehaviour m_Owner;
			internal string m_Method;
			internal float m_At, m_Rate;	// m_Rate < 0: once
			internal bool m_Cancelled;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine, name);
			s_Routines.Add(c);
			Advance(c);
			return c;
		}

		/// <summary>Stops owner's coroutines, those started by that name only when a name is given.</summary>
		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in s_Routines)
				if (c.m_Owner == owner && (name == null || c.m_Name == name))
					c.m_Done = true;
		}

		/// <summary>Runs the coroutine to its next wait; a yielded IEnumerator runs nested.</summary>
		static void Advance(Coroutine c)
		{
			while (!c.m_Done)
			{
				if (c.m_Stack.Count == 0)
				{
					c.m_Done = true;
					return;
				}
				IEnumerator top = c.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.m_Done = true;
					return;
				}
				if (!more)
				{
					c.m_Stack.Pop();
					continue;
				}
				object wait = top.Current;
				if (wait is IEnumerator nested)
				{
					c.m_Stack.Push(nested);
					continue;
				}
				c.m_Wait = wait;
				c.m_Frame = s_Frame;
				if (wait is WaitForSeconds w)
					c.m_Until = Time.time + w.m_Seconds;
				else if (wait is WaitForEndOfFrame)
					s_EndOfFrame.Add(c);
				return;
			}
		}

		/// <summary>null or any other value waits for the next frame.</summary>
		static bool Ready(Coroutine c)
		{
			switch (c.m_Wait)
			{
				case WaitForEndOfFrame _: return false;
				case WaitForSeconds _: return Time.time >= c.m_Until;
				case AsyncOperation op: return op.isDone;
				case Coroutine other: return other.m_Done;
				default: return s_Frame > c.m_Frame;
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in s_Routines.ToArray())
				if (!c.m_Done && Ready(c))
					Advance(c);
			s_Routines.RemoveAll(c => c.m_Done);
		}

		static void RunEndOfFrame()
		{
			List<Coroutine> waiting = s_EndOfFrame;
			s_EndOfFrame = new List<Coroutine>();
			foreach (Coroutine c in waiting)
				if (!c.m_Done)
					Advance(c);
		}

		internal static void AddTimer(MonoBehaviour owner, string method, float time, float repeatRate)
		{
			s_Timers.Add(new Timer { m_Owner = owner, m_Method = method, m_At = Time.time + time, m_Rate = repeatRate });
		}

		internal static void CancelTimers(MonoBehaviour owner, string method)
		{
			foreach (Timer t in s_Timers)
				if (t.m_Owner == owner && (method == null || t.m_Method == method))
					t.m_Cancelled = true;
			s_Timers.RemoveAll(t => t.m_Cancelled);
		}

		/// <summary>Calls each due timer; a repeating one catches up when several periods passed.</summary>
		static void RunTimers()
		{
			foreach (Timer t in s_Timers.ToArray())
				while (!t.m_Cancelled && Time.time >= t.m_At)
				{
					if (t.m_Rate > 0f)
						t.m_At += t.m_Rate;
					else
						t.m_Cancelled = true;
					MessageCall.Call(t.m_Owner, t.m_Method, new object[0]);
				}
			s_Timers.RemoveAll(t => t.m_Cancelled);
		}
	}
}
