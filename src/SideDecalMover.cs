/*
 * Lets the player place a decal projector by moving it in world y and z, scaling its x and z, and
 * turning it about its own up axis, driven by keys or by hold flags that UI buttons set and clear.
 * Every change in LateUpdate refreshes the main projector through decalUpdater. PurchaseDecal
 * stores the transform in PlayerPrefsX and mirrors it onto a second projector, and Start reapplies
 * any stored transform.
 */
using UnityEngine;

public class SideDecalMover : MonoBehaviour {

	public DS_DecalProjector projector;
	public DS_DecalProjector symmetryProjector;
	public DecalUpdater decalUpdater;
	public DecalUpdater symmetryDecalUpdater;

	private Transform projectorTransform;
	private Transform symmetryProjectorTransform;
	
	
	/// <summary>
	/// Each flag stays set from its Start method until its End method, moving the decal every frame
	/// meanwhile; opposite flags held together cancel out within the same frame.
	/// </summary>
	private bool moveUp;
	private bool moveDown;
	private bool moveLeft;
	private bool moveRight;
	private bool scaleUp;
	private bool scaleDown;
	private bool rotateLeft;
	private bool rotateRight;
	private Vector3 newPosition;
	/// <summary>
	/// Change per second for moves and scaling; at 50 frames per second one frame adds 0.02.
	/// </summary>
	private float speed = 1;

	// Use this for initialization
	void Start () {

		projectorTransform = projector.transform;
		symmetryProjectorTransform = symmetryProjector.transform;
		LoadSavedTransform();
		// The main projector is refreshed here. The mirrored one changes when a saved transform
		// is restored and in PurchaseDecal.
		decalUpdater.UpdateProjectors();
	}

	private void LoadSavedTransform()
	{
		// The saved transform is applied only after a purchase. TopDecalMover keeps its own keys.
		if (PlayerPrefsX.GetBool("DecalPurchased"))
		{
			// Read in the order PurchaseDecal writes them: local position, world euler angles,
			// local scale.
			Vector3[] t = PlayerPrefsX.GetVector3Array("DecalTransform");
			projectorTransform.localPosition = t[0];
			projectorTransform.eulerAngles = t[1];
			projectorTransform.localScale = t[2];
			UpdateSymmetryDecal(projectorTransform);
		}
		
	}

	void LateUpdate () {
		
		newPosition = projectorTransform.position;
		if (Input.GetKey(KeyCode.L) || moveLeft)
		{
			// Moves along world z here; PurchaseDecal stores the resulting localPosition.
			Vector3 newPos = projectorTransform.position;
			newPos.z += speed * Time.deltaTime;
			projectorTransform.position = newPos;
			decalUpdater.UpdateProjectors();
		}
		if (Input.GetKey(KeyCode.J) || moveRight)
		{
			Vector3 newPos = projectorTransform.position;
			newPos.z -= speed * Time.deltaTime;
			projectorTransform.position = newPos;
			decalUpdater.UpdateProjectors();
		}
		if (Input.GetKey(KeyCode.I) || moveUp)
		{
			Vector3 newPos = projectorTransform.position;
			newPos.y += speed * Time.deltaTime;
			projectorTransform.position = newPos;
			decalUpdater.UpdateProjectors();
		}
		if (Input.GetKey(KeyCode.K) || moveDown)
		{
			Vector3 newPos = projectorTransform.position;
			newPos.y -= speed * Time.deltaTime;
			projectorTransform.position = newPos;
			decalUpdater.UpdateProjectors();
		}
		// Only x and z are scaled. Scaling down stops before either would reach zero.
		if (Input.GetKey(KeyCode.Q) || scaleUp)
		{
			Vector3 newScale = projectorTransform.localScale;
			newScale.x += speed * Time.deltaTime;
			newScale.z += speed * Time.deltaTime;
			projectorTransform.localScale = newScale;
			decalUpdater.UpdateProjectors();
		}
		// With speed 1 and a 0.02-second frame, an x scale of 0.015 blocks the step for both axes.
		if ((Input.GetKey(KeyCode.E)|| scaleDown) && projectorTransform.localScale.x > speed * Time.deltaTime && projectorTransform.localScale.z > speed * Time.deltaTime)
		{
			Vector3 newScale = projectorTransform.localScale;
			newScale.x -= speed * Time.deltaTime;
			newScale.z -= speed * Time.deltaTime;
			projectorTransform.localScale = newScale;
			decalUpdater.UpdateProjectors();
		}
		if (Input.GetKey(KeyCode.Z)|| rotateLeft)
		{
			// Rotation is scaled by deltaTime like the moves, at 60 times speed degrees per second.
			projectorTransform.Rotate(Vector3.up,  60 * speed * Time.deltaTime, Space.Self);
			decalUpdater.UpdateProjectors();
		}
		if (Input.GetKey(KeyCode.X)|| rotateRight)
		{
			projectorTransform.Rotate(Vector3.up,  -60 * speed * Time.deltaTime,Space.Self);
			decalUpdater.UpdateProjectors();
		}
	}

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
	
	
	public void MoveUpStart()
	{
		moveUp = true;
	}
	
	public void MoveUpEnd()
	{
		moveUp = false;
	}
	
	public void MoveDownStart()
	{
		moveDown = true;
	}
	public void MoveDownEnd()
	{
		moveDown = false;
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
	
	public void RotateLeftStart()
	{
		rotateLeft = true;
	}
	
	public void RotateLeftEnd()
	{
		rotateLeft = false;
	}
	
	public void RotateRightStart()
	{
		rotateRight = true;
	}
	public void RotateRightEnd()
	{
		rotateRight = false;
	}

	/// <summary>
	/// Only the main projector's transform is stored; the mirror is rebuilt from it whenever the
	/// transform is loaded.
	/// </summary>
	public void PurchaseDecal()
	{
		Vector3 p = projectorTransform.localPosition;
		Vector3 r = projectorTransform.eulerAngles;
		Vector3 s = projectorTransform.localScale;
		
		
		Vector3[] arr = new Vector3[3];
		arr[0]= p;
		arr[1]= r;
		arr[2]= s;
		PlayerPrefsX.SetVector3Array("DecalTransform", arr);
		PlayerPrefsX.SetBool("DecalPurchased", true);
		UpdateSymmetryDecal(projectorTransform);
	}

	/// <summary>
	/// Mirrors pos across the plane facing x: the mirror keeps its own x position, copies y and z,
	/// and negates the y and z angles and the x scale. Example: angles (10, 30, 5) and scale (2, 1,
	/// 2) give (10, -30, -5) and (-2, 1, 2).
	/// </summary>
	public void UpdateSymmetryDecal(Transform pos)
	{
		Vector3 p = new Vector3(symmetryProjectorTransform.localPosition.x, pos.localPosition.y, pos.localPosition.z);
		Vector3 r = new Vector3(pos.eulerAngles.x,-pos.eulerAngles.y, -pos.eulerAngles.z);
		Vector3 s = new Vector3(-pos.localScale.x, pos.localScale.y, pos.localScale.z);

		symmetryProjectorTransform.localPosition = p;
		symmetryProjectorTransform.eulerAngles = r;
		symmetryProjectorTransform.localScale = s;
		// The mirror's own updater has to run here, since LateUpdate refreshes only the main one.
		symmetryDecalUpdater.UpdateProjectors();
	}
}
