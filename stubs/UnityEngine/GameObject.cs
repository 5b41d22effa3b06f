// Stand-in for the Unity engine (not Unity's code): GameObject, a named node of the world holding
// a Transform and components; activation, tags, lookup and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_Keep;	// DontDestroyOnLoad
		internal readonly bool m_Asset;	// a loaded prefab's object: not in the world
		readonly Transform m_Transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_Asset = asset;
			m_Transform = (Transform)Attach(new Transform());
			if (!asset)
				Host.s_Objects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && !m_Asset && !m_Destroyed && (m_Transform.m_Parent is null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == m_ActiveSelf)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			ActiveChanged(was);
		}

		/// <summary>Sends Awake/OnEnable or OnDisable down the tree when activeInHierarchy changed.</summary>
		internal void ActiveChanged(bool was)
		{
			if (activeInHierarchy != was)
				Host.Activate(this, !was, true);
		}

		internal Component Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds the RequireComponent types first; an active object's script gets Awake and OnEnable.</summary>
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type) is null)
					AddComponent(r.m_Type);
			Component c = Attach((Component)Activator.CreateInstance(componentType, true));
			if (c is MonoBehaviour b && activeInHierarchy)
				Host.Wake(b);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>() { return GetComponent(typeof(T)) is T t ? t : default(T); }

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		/// <summary>This object's and its descendants' components of type T, depth first; inactive objects only when asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.m_ActiveSelf)
				return;
			foreach (Component c in go.m_Components)
				if (c is T t)
					found.Add(t);
			foreach (Transform child in go.m_Transform.m_Children)
				Collect(child.gameObject, includeInactive, found);
		}

		public void SendMessage(string methodName) { Message(methodName, new object[0]); }

		public void SendMessage(string methodName, object value) { Message(methodName, new[] { value }); }

		/// <summary>Calls the method (any visibility) on every script of this active object, disabled ones too.</summary>
		void Message(string methodName, object[] args)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in m_Components.ToArray())
					if (c is MonoBehaviour)
						received |= MessageCall.Call(c, methodName, args);
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>The first active object whose name, or whose path ending ("a/b", "/root/b"), matches.</summary>
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Host.s_Objects)
				if (go.activeInHierarchy && PathEndsWith(go.m_Transform, parts, rooted))
					return go;
			return null;
		}

		static bool PathEndsWith(Transform t, string[] parts, bool rooted)
		{
			for (int i = parts.Length - 1; i >= 0; i--, t = t.m_Parent)
				if (t is null || t.name != parts[i])
					return false;
			return !rooted || t is null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.s_Objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}
}
