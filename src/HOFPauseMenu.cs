using UnityEngine;

/// <summary>
/// Empty pause menu component; holds no behaviour that any line calls.
/// </summary>
public class HOFPauseMenu : MonoBehaviour
{
	
}
