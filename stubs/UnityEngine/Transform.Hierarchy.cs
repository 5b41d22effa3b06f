// Stand-in for the Unity engine (not Unity's code): Transform, the hierarchy half (parent link,
// children, lookup by path). The pose half is Transform.Pose.cs.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		/// <summary>Relinks the hierarchy only (no pose change); activation changes send their messages.</summary>
		internal void SetParentRaw(Transform newParent)
		{
			if (ReferenceEquals(m_Parent, newParent))
				return;
			bool was = gameObject.activeInHierarchy;
			m_Parent?.m_Children.Remove(this);
			m_Parent = newParent;
			newParent?.m_Children.Add(this);
			gameObject.ActiveChanged(was);
		}

		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index) { return m_Children[index]; }
		public Transform root { get { return m_Parent is null ? this : m_Parent.root; } }

		/// <summary>The descendant at a name or a path of names ("Buttons/OK") below this one.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
				if ((t = t.m_Children.Find(c => c.name == part)) is null)
					return null;
			return t;
		}

		/// <summary>Enumerates the children as they are when enumeration starts.</summary>
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
	}
}
