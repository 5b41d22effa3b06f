// Stand-in for the Unity engine (not Unity's code): the world of live GameObjects and its frame
// loop (Host, stand-in only), the messages Unity sends (Awake, OnEnable, Start, Update, ...),
// destroying, and MessageCall, which SendMessage and the plugins' callbacks use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The world and its frame loop, driven by the host (example, tests).</summary>
	public static partial class Host	// stand-in only
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Object> s_ToDestroy = new List<Object>();
		static readonly List<Action> s_Posted = new List<Action>();
		internal static int s_Frame;

		/// <summary>Raised by Reset, after the world is cleared.</summary>
		public static event Action resetting;	// stand-in only

		/// <summary>Runs action at the start of the next frame.</summary>
		public static void Post(Action action) { s_Posted.Add(action); }	// stand-in only

		/// <summary>Runs one frame of deltaTime unscaled seconds.</summary>
		public static void Step(float deltaTime = 1f / 60f)	// stand-in only
		{
			s_Frame++;
			Time.Advance(deltaTime);
			Action[] posted = s_Posted.ToArray();
			s_Posted.Clear();
			foreach (Action action in posted)
				action();
			foreach (MonoBehaviour b in Scripts())
				if (!b.m_Started && Runs(b))
				{
					b.m_Started = true;
					Send(b, "Start");
				}
			SendToStarted("FixedUpdate");
			SendToStarted("Update");
			RunCoroutines();
			RunTimers();
			SendToStarted("LateUpdate");
			SendToStarted("OnGUI");
			RunEndOfFrame();
			DestroyPending();
			Application.LoadPending();
			Input.EndFrame();
			GUI.EndFrame();
		}

		/// <summary>Steps frames of deltaTime until seconds of unscaled time have passed.</summary>
		public static void Run(float seconds, float deltaTime = 1f / 60f)	// stand-in only
		{
			for (int i = (int)Math.Ceiling(seconds / deltaTime - 1e-4); i > 0; i--)
				Step(deltaTime);
		}

		/// <summary>Destroys every object (kept ones too), clears time, scenes, timers and posted actions, reads PlayerPrefs back, then raises resetting.</summary>
		public static void Reset()	// stand-in only
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (go.transform.m_Parent is null)
					DestroyNow(go);
			DestroyPending();
			s_Posted.Clear();
			s_Routines.Clear();
			s_EndOfFrame.Clear();
			s_Timers.Clear();
			s_Frame = 0;
			Time.Reset();
			Application.Reset();
			PlayerPrefs.Reload();
			resetting?.Invoke();
		}

		/// <summary>Calls the method (any visibility) on every active and enabled script, as plugins do.</summary>
		public static void Broadcast(string method, params object[] args)	// stand-in only
		{
			foreach (MonoBehaviour b in Scripts())
				if (Runs(b))
					MessageCall.Call(b, method, args);
		}

		/// <summary>The scripts on active objects, as a snapshot.</summary>
		static List<MonoBehaviour> Scripts()
		{
			var found = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.m_Components)
						if (c is MonoBehaviour b)
							found.Add(b);
			return found;
		}

		static bool Runs(MonoBehaviour b) { return !b.m_Destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		static void SendToStarted(string message)
		{
			foreach (MonoBehaviour b in Scripts())
				if (b.m_Started && Runs(b))
					Send(b, message);
		}

		/// <summary>Sends an engine message; a Start that is an IEnumerator runs as a coroutine.</summary>
		internal static void Send(MonoBehaviour b, string message)
		{
			MethodInfo m = MessageCall.Find(b.GetType(), message, 0);
			if (m != null && MessageCall.Invoke(b, m, null) is IEnumerator routine)
				b.StartCoroutine(routine);
		}

		/// <summary>Awake once, then OnEnable when enabled.</summary>
		internal static void Wake(MonoBehaviour b)
		{
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b.m_Destroyed)
				SetLive(b, true);
		}

		/// <summary>OnEnable, and later the OnDisable that pairs with it.</summary>
		internal static void SetLive(MonoBehaviour b, bool live)
		{
			if (b.m_Live == live)
				return;
			b.m_Live = live;
			Send(b, live ? "OnEnable" : "OnDisable");
		}

		/// <summary>go (and each descendant that is active itself) became active or inactive in the hierarchy.</summary>
		internal static void Activate(GameObject go, bool active, bool first)
		{
			if (!first && !go.m_ActiveSelf)
				return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour b && !b.m_Destroyed)
				{
					if (active)
						Wake(b);
					else
					{
						SetLive(b, false);
						StopCoroutines(b, null);
					}
				}
			foreach (Transform child in go.transform.m_Children.ToArray())
				Activate(child.gameObject, active, false);
		}

		internal static void DestroyLater(Object obj)
		{
			if (obj && !s_ToDestroy.Contains(obj))
				s_ToDestroy.Add(obj);
		}

		static void DestroyPending()
		{
			while (s_ToDestroy.Count > 0)
			{
				Object obj = s_ToDestroy[0];
				s_ToDestroy.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		/// <summary>OnDisable (after an OnEnable) then OnDestroy (when awoken), then gone: equal to null.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (!obj)
				return;
			if (obj is GameObject go)
			{
				var tree = new List<GameObject>();
				Collect(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour b)
							Finish(b);
				go.transform.m_Parent?.m_Children.Remove(go.transform);
				foreach (GameObject g in tree)
				{
					g.m_Destroyed = true;
					foreach (Component c in g.m_Components)
						c.m_Destroyed = true;
				}
				s_Objects.RemoveAll(g => g.m_Destroyed);
			}
			else if (obj is Component c)
			{
				if (c is Transform)
					return;
				if (c is MonoBehaviour b)
					Finish(b);
				c.gameObject.m_Components.Remove(c);
			}
			obj.m_Destroyed = true;
		}

		static void Collect(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.m_Children)
				Collect(child.gameObject, tree);
		}

		static void Finish(MonoBehaviour b)
		{
			SetLive(b, false);
			if (b.m_Awoken)
				Send(b, "OnDestroy");
			StopCoroutines(b, null);
			CancelTimers(b, null);
		}
	}

	/// <summary>Calls a method by name, public or not, declared on the target's type or a base type.</summary>
	internal static class MessageCall
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>The most derived method with argCount parameters; for one argument, a parameterless one too.</summary>
		internal static MethodInfo Find(Type type, string name, int argCount)
		{
			if (!s_Methods.TryGetValue((type, name), out MethodInfo[] methods))
			{
				var found = new List<MethodInfo>();
				for (Type t = type; t != null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name)
							found.Add(m);
				s_Methods[(type, name)] = methods = found.ToArray();
			}
			foreach (MethodInfo m in methods)
				if (m.GetParameters().Length == argCount)
					return m;
			if (argCount == 1)
				foreach (MethodInfo m in methods)
					if (m.GetParameters().Length == 0)
						return m;
			return null;
		}

		/// <summary>False when target has no such method.</summary>
		internal static bool Call(object target, string method, object[] args)
		{
			MethodInfo m = Find(target.GetType(), method, args.Length);
			if (m == null)
				return false;
			Invoke(target, m, args);
			return true;
		}

		/// <summary>As in Unity, an exception in a script is logged and the frame goes on.</summary>
		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}
	}
}
