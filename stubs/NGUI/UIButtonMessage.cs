// Stand-in for NGUI's UIButtonMessage (not NGUI's code): on NGUI's click message it sends
// functionName to target (or to its own object), with its own GameObject as the argument.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	// NGUI sends "OnClick" to the object that was tapped.
	void OnClick()
	{
		GameObject receiver = target ? target : gameObject;
		receiver.SendMessage(functionName, gameObject);
	}
}
