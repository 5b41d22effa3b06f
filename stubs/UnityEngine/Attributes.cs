// Stand-in for the Unity engine (not Unity's code): the attributes scripts put on their classes,
// fields and methods.
using System;

namespace UnityEngine
{
	/// <summary>Keeps a serialized field out of the inspector; allowed on any declaration (src puts one on an enum).</summary>
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>Runs the script in the editor too; there is no editor here.</summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	/// <summary>Serializes a non-public field (Instantiate copies it).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>AddComponent adds the required type first when the object lacks it.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_Type;

		public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
	}
}
