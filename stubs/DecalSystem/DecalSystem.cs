// Stand-in for a decal system (not its code): projectors and the updater that applies their poses.
// There is no renderer, so the updater records the poses it applied instead of building decal meshes.
using UnityEngine;

/// <summary>A decal projector: its transform's pose places the decal.</summary>
public class DS_DecalProjector : MonoBehaviour
{
}

/// <summary>Applies the poses of the DS_DecalProjectors below its object.</summary>
public class DecalUpdater : MonoBehaviour
{
	public int updateCount;          // stand-in only
	public Vector3 lastPosition;     // stand-in only: the last projector's localPosition
	public Vector3 lastEulerAngles;  // stand-in only: the last projector's eulerAngles
	public Vector3 lastScale;        // stand-in only: the last projector's localScale

	public void UpdateProjectors()
	{
		foreach (DS_DecalProjector projector in GetComponentsInChildren<DS_DecalProjector>())
		{
			Transform t = projector.transform;
			lastPosition = t.localPosition;
			lastEulerAngles = t.eulerAngles;
			lastScale = t.localScale;
		}
		updateCount++;
	}
}
