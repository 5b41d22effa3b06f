/*
 * When it wakes, merges every mesh under this object whose MeshRenderer is enabled into one new
 * child mesh, in a single step. The source objects are then hidden or destroyed, as
 * destroyBaseMeshes selects. UnCombineMeshes re-enables the kept sources and removes the merged
 * object. The combinedGameOjects array links the combine step to the hide, show and destroy
 * helpers.
 */
using UnityEngine;

public class RuntimeSimpleMeshCombine : MonoBehaviour {

	GameObject[] combinedGameOjects;
	GameObject combined;
	[HideInInspector]
    public Material material;
    public bool destroyBaseMeshes;
	string meshName = "Combined_Meshes";
		
	void Awake () {
        combineMeshes();
	}

    void combineMeshes() {
        GameObject combinedFrags = new GameObject();
        combinedFrags.AddComponent<MeshFilter>();
        combinedFrags.AddComponent<MeshRenderer>();

        // Only filters with an enabled MeshRenderer are taken, so sources hidden by an earlier
        // combine are skipped on a later one.
        MeshFilter[] meshFilters = FindEnabledMeshes();
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];

        // The material comes from the first MeshRenderer found on this object or its children, and
        // it is used for the whole merged mesh.
        material = gameObject.GetComponentInChildren<MeshRenderer>().sharedMaterial;
        combinedGameOjects = new GameObject[meshFilters.Length];
        for (int i = 0; i < meshFilters.Length; i++) {
            combinedFrags.GetComponent<MeshRenderer>().sharedMaterial = material;
            combinedGameOjects[i] = meshFilters[i].gameObject;
            combine[i].mesh = meshFilters[i].transform.GetComponent<MeshFilter>().sharedMesh;
            // World matrices put the merged vertices at the originals' places, with the new object
            // at the origin.
            combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
        }

        combinedFrags.GetComponent<MeshFilter>().mesh = new Mesh();
        combinedFrags.GetComponent<MeshFilter>().sharedMesh.CombineMeshes(combine);
        combinedFrags.name = "CombinedMesh";
        combined = combinedFrags.gameObject;

        if (!destroyBaseMeshes) {
            EnableRenderers(false);
        }
        else {
            DestroyMeshes();
        }

        // The merged object is parented only after the search and material lookup, so neither of
        // them sees it. Setting the parent keeps its world pose.
        combinedFrags.transform.parent = transform;
    }
	
	void DestroyMeshes()
	{	
		for(int i=0;i<combinedGameOjects.Length;i++){
			DestroyImmediate(combinedGameOjects[i]);
		}
	}

	public void UnCombineMeshes () {
		// Destroyed originals have no renderers left to show.
		if(!destroyBaseMeshes){
			EnableRenderers(true);
		}
		if(combined){
			DestroyImmediate(combined);	
		}
	}

	void EnableRenderers (bool e) {
		for(int i=0;i<combinedGameOjects.Length;i++){
            combinedGameOjects[i].GetComponent<Renderer>().enabled = e;
		}
	}

	// Find all meshes that have not been combined already.
    MeshFilter[] FindEnabledMeshes(){
		// First count the filters with an enabled MeshRenderer, then fill an array of exactly that
		// size. For example, four filters with one disabled renderer give three entries.
		int n = 0;
		MeshFilter[] meshes = transform.GetComponentsInChildren<MeshFilter>();
		for (int i = 0; i < meshes.Length; i++) {
			if(meshes[i].GetComponent<MeshRenderer>() && meshes[i].GetComponent<MeshRenderer>().enabled){
				n++;
			}
		}
		MeshFilter[] enabledMeshes = new MeshFilter[n];
		n = 0;
		for (int i = 0; i < meshes.Length; i++) {
			if(meshes[i].GetComponent<MeshRenderer>() && meshes[i].GetComponent<MeshRenderer>().enabled){
				enabledMeshes[n] = meshes[i];
				n++;			
			}
		}
		return enabledMeshes;
	}
}
