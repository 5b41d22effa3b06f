/*
 * Assigns physic materials to every child MeshCollider by substrings in its object name, reapplied
 * on each OnGUI call, including in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ApplyPhysicMaterials : MonoBehaviour {
	
	public PhysicMaterial[] materials;
	
	void OnGUI(){
		Collider[] all = gameObject.transform.gameObject.GetComponentsInChildren<MeshCollider>();
		foreach (Collider col in all) {
			if (col.transform.name.Contains("Road ") || col.transform.name.Contains("Wall") || col.transform.name.Contains("Cerb") || col.transform.name.Contains("RoadGreen") || col.transform.name.Contains("RoadTile")){
				col.material = materials[0];
				
			}
			// The checks are not exclusive, so a later match overwrites an earlier one; "Wall
			// Sand" ends with materials[2].
			if (col.transform.name.Contains("Grass") || col.transform.name.Contains("RoadToGrass")){
				col.material = materials[1];
				
			}
			
			if (col.transform.name.Contains("Sand")){
				col.material = materials[2];
			}
		}
		
	}
	
}
