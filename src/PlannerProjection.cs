/*
 * Replaces the UVs of this object's shared mesh with a flat projection of its vertex positions,
 * once, in Start. Top mode uses z and x as-is; side mode uses z and y, scaled and shifted. Writing
 * to sharedMesh changes the mesh asset, so every object using that mesh gets the new UVs.
 */
using UnityEngine;

public class PlannerProjection : MonoBehaviour {
	private MeshFilter currentSelectionMeshFilter;
	public bool isFromTop = true;
	
	// Use this for initialization
	void Start () {
		currentSelectionMeshFilter = gameObject.GetComponent<MeshFilter>();
		
		// Both Apply methods assume this field was set here.
		if (currentSelectionMeshFilter == null) {
			return;
		}
		
		if (isFromTop) {
			ApplyTopPlanerUV();
		}
		else {
			ApplySidePlanerUV();
		}
	}
	
	public void ApplySidePlanerUV() {
		Vector2[] newUV = new Vector2[currentSelectionMeshFilter.sharedMesh.vertices.Length];
		
		for (int i=0; i<currentSelectionMeshFilter.sharedMesh.vertices.Length; i++) {
			float v = 0;
			float u = 0;
			
			
			u = currentSelectionMeshFilter.sharedMesh.vertices[i].z;
			v = currentSelectionMeshFilter.sharedMesh.vertices[i].y;
			
			// A vertex with z = 1 and y = 2 gets UV (0.7, 1.2).
			newUV[i] = new Vector2(u * 0.3f + 0.4f, v * 0.5f + 0.2f);
		}
		
		currentSelectionMeshFilter.sharedMesh.uv = newUV;
	}
	
	public void ApplyTopPlanerUV() {
		Vector2[] newUV = new Vector2[currentSelectionMeshFilter.sharedMesh.vertices.Length];
		
		for (int i=0; i<currentSelectionMeshFilter.sharedMesh.vertices.Length; i++) {
			float v = 0;
			float u = 0;
			
			
			u = currentSelectionMeshFilter.sharedMesh.vertices[i].z;
			v = currentSelectionMeshFilter.sharedMesh.vertices[i].x;
			
			// A vertex with z = 1 and x = 0 gets UV (1, 0.5).
			newUV[i] = new Vector2(u, v + 0.5f);
		}
		
		currentSelectionMeshFilter.sharedMesh.uv = newUV;
	}
}
