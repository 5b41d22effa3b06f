using UnityEngine;

/// <summary>
/// Script of the UIPrefabs/Dialog prefab. Callers hide all parts, fill and show the ones they
/// need, and name the method that the OK button sends to objectToNotify.
/// </summary>
public class DialogManager : MonoBehaviour
{
	public UILabel headerLabel;
	public UILabel loadingLabel;
	public UILabel descriptionLabel;
	public UISprite loaderSprite;
	public GameObject okButton;
	public string okbuttonFunction;
	public GameObject objectToNotify;

	public void HideAllDialogContents ()
	{
		headerLabel.gameObject.SetActive (false);
		loadingLabel.gameObject.SetActive (false);
		descriptionLabel.gameObject.SetActive (false);
		loaderSprite.gameObject.SetActive (false);
		okButton.SetActive (false);
	}

	// The OK button's UIButtonMessage calls this.
	void OnOkButtonClicked ()
	{
		objectToNotify.SendMessage (okbuttonFunction);
	}
}
