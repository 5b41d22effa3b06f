/*
 * Lets the player slide a decal projector along world x and stretch its z scale, by keyboard or by
 * UI buttons that set and clear hold flags, refreshing the projection through decalUpdater after
 * each change in LateUpdate. Awake restores the transform stored by PurchaseDecal, if any, then
 * refreshes once.
 */
using UnityEngine;
using System.Collections.Generic;

public class TopDecalMover : MonoBehaviour {

	public DS_DecalProjector projector;
	public DecalUpdater decalUpdater;

	private Transform projectorTransform;
	private List<MeshFilter> affectedMeshfilters;

	private bool moveLeft;
	private bool moveRight;
	private bool scaleUp;
	private bool scaleDown;
	private Vector3 newPosition;
	/// <summary>
	/// Change per second for moving and scaling; at 50 frames per second one frame changes by 0.02.
	/// </summary>
	private float speed = 1;

	/// <summary>
	/// Runs in Awake, so the restored transform is in place before any Start method runs.
	/// </summary>
	void Awake () {
		projectorTransform = projector.transform;
		LoadSavedTransform();
		decalUpdater.UpdateProjectors();
	}

	private void LoadSavedTransform()
	{
		// Its own keys, apart from SideDecalMover's "DecalPurchased" and "DecalTransform".
		if (PlayerPrefsX.GetBool("TopDecalPurchased"))
		{
			// Read in the order PurchaseDecal writes them; angles are world-space while position
			// and scale are local.
			Vector3[] t = PlayerPrefsX.GetVector3Array("TopDecalTransform");
			projectorTransform.localPosition = t[0];
			projectorTransform.eulerAngles = t[1];
			projectorTransform.localScale = t[2];
		}
		
	}

	// Update is called once per frame
	void LateUpdate () {

		newPosition = projectorTransform.position;
		// L/J move along world x only. Q/E below change z scale only; E stops before it reaches zero.
		if (Input.GetKey(KeyCode.L) || moveLeft)
		{
			// Opposing keys held together cancel out, since both branches run in the same frame.
			Vector3 newPos = projectorTransform.position;
			newPos.x += speed * Time.deltaTime;
            projectorTransform.position = newPos;
            decalUpdater.UpdateProjectors();
		}
		if (Input.GetKey(KeyCode.J) || moveRight)
		{
			Vector3 newPos = projectorTransform.position;
			newPos.x -= speed * Time.deltaTime;
			projectorTransform.position = newPos;
              decalUpdater.UpdateProjectors();
		}
		if (Input.GetKey(KeyCode.Q) || scaleUp)
		{
			Vector3 newScale = projectorTransform.localScale;
			newScale.z += speed * Time.deltaTime;
			projectorTransform.localScale = newScale;
              decalUpdater.UpdateProjectors();
		}
		// With speed 1 and a 0.02-second frame, a z scale of 0.015 blocks the step and stays at
		// 0.015 instead of going negative.
		if ((Input.GetKey(KeyCode.E)|| scaleDown) && projectorTransform.localScale.z > speed * Time.deltaTime)
		{
			Vector3 newScale = projectorTransform.localScale;
			newScale.z -= speed * Time.deltaTime;
			projectorTransform.localScale = newScale;
              decalUpdater.UpdateProjectors();
		}
	}

	/// <summary>
	/// Each Start flag stays set until its matching End call, moving the decal every frame
	/// meanwhile.
	/// </summary>
	public void MoveLeftStart()
	{
		moveLeft = true;
	}
	public void MoveLeftEnd()
	{
		moveLeft = false;
	}
	
	public void MoveRightStart()
	{
		moveRight = true;
	}
	public void MoveRightEnd()
	{
		moveRight = false;
	}
	
	public void scaleUpStart()
	{
		scaleUp = true;
	}
	
	public void scaleUpEnd()
	{
		scaleUp = false;
	}
	
	public void scaleDownStart()
	{
		scaleDown = true;
	}

	public void scaleDownEnd()
	{
		scaleDown = false;
	}

	/// <summary>
	/// Saves under its own keys, without any mirroring.
	/// </summary>
	public void PurchaseDecal()
	{
        Vector3 p = projectorTransform.localPosition;
        Vector3 r = projectorTransform.eulerAngles;
        Vector3 s = projectorTransform.localScale;

        Vector3[] arr = new Vector3[3];
        arr[0] = p;
        arr[1] = r;
        arr[2] = s;
        PlayerPrefsX.SetVector3Array("TopDecalTransform", arr);
		PlayerPrefsX.SetBool("TopDecalPurchased", true);
	}
}
