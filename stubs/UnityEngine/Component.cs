// Stand-in for the Unity engine (not Unity's code): Component, Behaviour and MonoBehaviour, the
// scripts' base with coroutines and Invoke timers.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		/// <summary>Switching a script of an active object sends OnEnable or OnDisable.</summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (this is MonoBehaviour b && b.m_Awoken && m_GameObject.activeInHierarchy)
					Host.SetLive(b, value);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Live, m_Started;	// m_Live: OnEnable sent, OnDisable not yet

		/// <summary>Runs routine up to its first yield now, the rest in later frames; not on an inactive object.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }

		/// <summary>Starts the IEnumerator method of that name (any visibility); StopCoroutine(name) stops it.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = MessageCall.Find(GetType(), methodName, 0);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Host.StartCoroutine(this, (IEnumerator)MessageCall.Invoke(this, m, null), methodName);
		}

		public void StopCoroutine(string methodName) { Host.StopCoroutines(this, methodName); }

		/// <summary>Calls the method after time seconds of scaled time.</summary>
		public void Invoke(string methodName, float time) { Host.AddTimer(this, methodName, time, -1f); }

		/// <summary>Calls the method after time seconds, then every repeatRate seconds.</summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddTimer(this, methodName, time, repeatRate); }

		public void CancelInvoke() { Host.CancelTimers(this, null); }
		public void CancelInvoke(string methodName) { Host.CancelTimers(this, methodName); }
	}
}
