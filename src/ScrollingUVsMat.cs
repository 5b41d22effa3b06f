using UnityEngine;

public class ScrollingUVsMat : MonoBehaviour {
	
	public Material mat = null;
	Material 	   sharedMat;
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	public string  textureName = "_MainTex";
	
	Vector2 uvOffset = Vector2.zero;
	
	void Start() {
		if(mat == null)
		{
			enabled = false; 
			return;
		}
		// Starts after 2 s and repeats every 0.1 s; each step adds those 0.1 s of scrolling.
		InvokeRepeating("AmimateUV", 2f, 0.1f);
	}
	
	void AmimateUV() 
	{
		uvOffset += ( uvAnimationRate * 0.1f );
		mat.SetTextureOffset( textureName, uvOffset );
	}
}
