using UnityEngine;

/// <summary>
/// Paints every vertex of the MeshFilter's mesh in one colour. With isSharedMesh the shared mesh
/// is painted, so every object using it changes; otherwise this object's own copy (mesh).
/// </summary>
public class ChangeMeshColor : MonoBehaviour
{
	public bool isSharedMesh;

	public void UpdateMeshColor (Color32 color)
	{
		MeshFilter meshFilter = GetComponent<MeshFilter> ();
		Mesh mesh = isSharedMesh ? meshFilter.sharedMesh : meshFilter.mesh;
		Color32[] colors = new Color32[mesh.vertices.Length];
		for (int i = 0; i < colors.Length; i++)
			colors [i] = color;
		mesh.colors32 = colors;
	}
}
