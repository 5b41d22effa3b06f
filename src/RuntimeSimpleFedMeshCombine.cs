/*
 * On Awake, starts a coroutine that merges the meshes of the MeshFilters assigned in the meshes
 * array into one new GameObject, which is drawn with the first filter's shared material and is
 * parented under this object. Afterwards the source objects are either hidden by turning off their
 * renderers or destroyed, as destroyBaseMeshes selects. UnCombineMeshes reverses this by turning
 * the kept renderers back on and destroying the merged object. The combinedGameOjects array is
 * filled during combining and then read by the hide, show and destroy helpers, so those depend on
 * a combine having run.
 */
using UnityEngine;
using System.Collections;

public class RuntimeSimpleFedMeshCombine : MonoBehaviour {

	GameObject[] combinedGameOjects;
	GameObject combined;
	[HideInInspector]
    public Material material;
    public bool destroyBaseMeshes;
	public MeshFilter[] meshes;
	string meshName = "Combined_Meshes";

	void Awake () {
		StartCoroutine("combineMeshes");
	}

	IEnumerator combineMeshes()
	{
		// An empty array ends the coroutine before any GameObject is created.
		if(meshes.Length==0){
			yield break; 
		}

		Debug.Log("Combining Meshes");

        GameObject combinedFrags = new GameObject();
        combinedFrags.AddComponent<MeshFilter>();
        combinedFrags.AddComponent<MeshRenderer>();

		MeshFilter[] meshFilters = meshes;
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];

        Debug.Log("Simple Mesh Combine: Combined " + meshFilters.Length + " Meshes");
		// Every part is drawn with this single material, so parts that used other materials take
		// on the first one's look.
		material = meshes[0].GetComponent<MeshRenderer>().sharedMaterial;
		combinedGameOjects = new GameObject[meshFilters.Length];
		int i=0;
		while (i < meshFilters.Length) {
            combinedFrags.GetComponent<MeshRenderer>().sharedMaterial = material;
			combinedGameOjects[i] = meshFilters[i].gameObject;
			combine[i].mesh = meshFilters[i].transform.GetComponent<MeshFilter>().sharedMesh;
            // Baking each part's world matrix into its vertices puts them where the originals
            // were, because the new object sits at the world origin with no rotation or scale.
            combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
			i++;
		}

        // A fresh Mesh is assigned first, so CombineMeshes writes into the new object's own mesh
        // through sharedMesh.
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
		
        // Parenting is done last and keeps the world pose, so the baked vertices still line up
        // with the old parts.
        combinedFrags.transform.parent = transform;
        
        yield return new WaitForEndOfFrame();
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
		// Two passes count and then collect the filters whose MeshRenderer exists and is enabled,
		// so the array fits exactly. For example, five filters with two disabled renderers give an
		// array of three.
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
