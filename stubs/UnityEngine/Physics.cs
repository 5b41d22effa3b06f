// Stand-in for the Unity engine (not Unity's code): physics with no physics world (Rigidbody,
// Collider, MeshCollider, PhysicMaterial, Physics, RaycastHit). Bodies keep what they are given;
// nothing is there for a line to hit.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public bool freezeRotation { get; set; }

		/// <summary>Bodies here do not spin, so every point moves with the body's velocity.</summary>
		public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity; }
	}

	public class Collider : Component
	{
		public PhysicMaterial material { get; set; }
	}

	public class MeshCollider : Collider { }

	public class PhysicMaterial : Object
	{
		public PhysicMaterial(string name) { this.name = name; }
	}

	public struct RaycastHit
	{
		public float distance { get; set; }
	}

	public static class Physics
	{
		/// <summary>No world: nothing is hit.</summary>
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
	}
}
