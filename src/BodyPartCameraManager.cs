using UnityEngine;

/// <summary>
/// Moves the garage camera to a view of one body part. views is indexed by EBodyPartCam, so
/// views[0] (None) is the whole-car view.
/// </summary>
public class BodyPartCameraManager : MonoBehaviour
{
	public static BodyPartCameraManager instance;
	public Transform garageCamera;
	public Transform[] views;

	void Awake ()
	{
		instance = this;
	}

	public void ChangeCameraView (EBodyPartCam part)
	{
		Transform view = views [(int)part];
		garageCamera.position = view.position;
		garageCamera.rotation = view.rotation;
	}
}
