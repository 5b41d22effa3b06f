// Stand-in for the Unity engine (not Unity's code): Rect, LayerMask and Space.
namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	/// <summary>A bit per layer; -1 is every layer.</summary>
	public struct LayerMask
	{
		public int value;

		public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };
		public static implicit operator int(LayerMask mask) => mask.value;
	}

	public enum Space { World, Self }
}
