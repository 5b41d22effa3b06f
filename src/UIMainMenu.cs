/*
 * Handles the main menu buttons: on start the UI state is set to main menu. Single player sets the
 * game mode and opens chapters. Multiplayer opens its panel only when the device reports some
 * network reachability.
 */
using UnityEngine;

/// <summary>
/// controller class for main menu
/// </summary>
public class UIMainMenu : MonoBehaviour
{
		// Use this for initialization
		void Start ()
		{
				UIManager.instance.SetUIState (UIState.MainMenu);
		}

		public void LoadSinglePLayer ()
		{
				GlobalManager.instance.SetGameMode (EGameMode.SinglePlayer);
				UIManager.instance.LoadChapters ();	
		}

		public void LoadMultiPlayer ()
		{
				if(Application.internetReachability != NetworkReachability.NotReachable)
				{
					GlobalManager.instance.SetGameMode (EGameMode.None);
					UIManager.instance.LoadMultiPlayerPanel ();	
				}
				else
				{
				}
		}
}
