/*
 * Gives the renderer its own copy of its shared material with renderQueue set, 3000 by default, so
 * the shared material stays unchanged, and destroys that copy with the object.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour {

	public int renderQueue  = 3000;
	private Material mMat;

	// Use this for initialization
	void Start () {
        Renderer ren = GetComponent<Renderer>();
        if (ren == null)
        {
            ParticleSystem ps = GetComponent<ParticleSystem>();
            if (ps != null)
            {
                ren = ps.GetComponent<Renderer>();
            }
        }
        if (ren != null)
        {
            mMat = new Material(ren.sharedMaterial);
            mMat.renderQueue = renderQueue;
            ren.material = mMat;
        }

	}
	
	void OnDestroy () {
		if(mMat != null)
		{
            Destroy(mMat);
		}
	}
}
