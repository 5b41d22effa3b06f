/*
 * A MonoBehaviour exposing one public GameObject field, blackScreen, with no behaviour.
 */
using UnityEngine;

public class endlessAdd : MonoBehaviour 
{	
	public GameObject blackScreen;
}
