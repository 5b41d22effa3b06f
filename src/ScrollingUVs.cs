/*
 * Scrolls one texture of the material at materialIndex by adding uvAnimationRate times frame time
 * to an offset each LateUpdate. isUnique picks the renderer's own material copy instead of the
 * shared material cached in Start.
 */
using UnityEngine;

public class ScrollingUVs : MonoBehaviour {
	public int     materialIndex = 0;
	public bool    isUnique;
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	public string  textureName = "_MainTex";
	Material 	   sharedMat;
	
	Vector2 uvOffset = Vector2.zero;
	void Start() {
		
		sharedMat = GetComponent<Renderer>().sharedMaterials [materialIndex];
	}
	void LateUpdate() 
	{
		// The offset grows even while the renderer is disabled, so scrolling resumes where the
		// elapsed time puts it.
		uvOffset += ( uvAnimationRate * Time.deltaTime );
		if (GetComponent<Renderer>().enabled)
		{
			if (isUnique) {
				GetComponent<Renderer>().materials [materialIndex].SetTextureOffset ( textureName, uvOffset );
			} else {
				sharedMat.SetTextureOffset (textureName, uvOffset);
			}

		}
	}

	void OnDestroy()
	{
		// The copies that materials made for this renderer go with it.
		if (isUnique) {
			foreach (Material m in GetComponent<Renderer>().materials) {
				Destroy (m);
			}
		}
	}
}
