/*
 * Runs the local multiplayer lobby: it lists the peers reported by BluetoothManager, lets the
 * player connect to one, and guides the host to chapter selection and the start button. Peer
 * discovery goes through the static OnPeersFound, which stores the peer list and raises
 * OnPeerListUpdated. UpdatePeerList only raises serverListUpdated and unsubscribes, and the next
 * Update rebuilds the rows from peerList. A connection failure resets the shared BluetoothManager
 * flags and shows a dialog after a short delay, and dismissing that dialog starts a fresh search.
 */
using UnityEngine;
using System.Collections.Generic;


public class UILocalMultiPlayer : MonoBehaviour
{
		/// <summary>
		/// Static, so it outlives any single panel; instances subscribe in Start and FindPeers and
		/// remove themselves in OnDestroy, so a destroyed panel is not called.
		/// </summary>
		public static event PeerListHandler OnPeerListUpdated;
		List<GameObject> peers = new List<GameObject> ();

		public GameObject rowPrefab;
		public GameObject StartButton;
		public GameObject FindPeersButton;
		public GameObject SelectChapterButton;
		public GameObject SelectChapterLabel;
		public GameObject ChapterLabel;
		public GameObject LevelLabel;

		UILabel serverName;
		public UITable serverList;

		/// <summary>
		/// Set by UpdatePeerList and consumed once by Update, which clears it after rebuilding the
		/// rows.
		/// </summary>
		private bool serverListUpdated;
		public static int peerCount;
		public static List<string> peerList = new List<string> ();

		public GameObject WaitStatus;

		void Start ()
		{
				serverListUpdated = false;
				OnPeerListUpdated += new PeerListHandler (UpdatePeerList);
				BluetoothManager.Instance._UILocalMultiPlayer = this;
			
				//Buttons Initialise
				StartButton.SetActive (false);
				SelectChapterButton.SetActive (false);
				SelectChapterLabel.GetComponent<UILabel> ().text = "SELECT CHAPTER";
				ChapterLabel.SetActive (false);
				LevelLabel.SetActive (false);
				WaitStatus.SetActive (false);
		}

		void OnEnable ()
		{
				if (BluetoothManager.Instance.IsConnectionEstablished && BluetoothManager.Instance.IsHost) {	//For selecting chapter after going back from custom options page
						FindPeersButton.SetActive (false);
						SelectChapterButton.SetActive (true);
						SelectChapterLabel.GetComponent<UILabel> ().text = "RESELECT CHAPTER";
				} else {
						FindPeersButton.SetActive (true);
				}
		}

		/// <summary>
		/// Hides the lobby and opens chapter selection; the start button is turned on here so it is
		/// already visible when this panel is shown again.
		/// </summary>
		public void OnSelectChapter ()
		{
				SelectChapterButton.SetActive (false);
				UIManager.instance.localMultiPlayerPanel.gameObject.SetActive (false);
				UIManager.instance.BackToChapterSelection ();
				StartButton.SetActive (true);
		}

		public void CleanUpLocalMultiplayerScreen ()
		{
				ChapterLabel.SetActive (false);
				LevelLabel.SetActive (false);
				SelectChapterButton.SetActive (false);
				StartButton.SetActive (false);
		}

		// refreshes peers
		public void FindPeers ()
		{
				serverListUpdated = false;
				WaitStatus.SetActive (false);
				// Clears the connection state first so a previous session cannot leave OnEnable or
				// SelectSever acting as if still connected.
				BluetoothManager.Instance.IsConnectionEstablished = false;
				BluetoothManager.Instance.IsHost = false;

				BluetoothManager.Instance.m_IsRefreshing = true;
				UIManager.instance.ShowDialogPanel ();
				DialogManager dialogManger = UIManager.instance.dialogManger;
				if (dialogManger) {
						dialogManger.HideAllDialogContents ();
						dialogManger.headerLabel.text = "REFRESHING PEERS";
						dialogManger.loadingLabel.text = "PLEASE WAIT...";
						// The dialog calls this method by name on objectToNotify, so renaming
						// DismissFindPeersDialog breaks the OK button.
						dialogManger.okbuttonFunction = "DismissFindPeersDialog";		
						dialogManger.objectToNotify = gameObject;

						dialogManger.loadingLabel.gameObject.SetActive (true);
						dialogManger.loaderSprite.gameObject.SetActive (true);
						dialogManger.headerLabel.gameObject.SetActive (true);
				}
		
				// Needed because UpdatePeerList unsubscribed itself after the last update; the one from
				// Start or an earlier refresh is dropped first, so the panel holds one at most.
				OnPeerListUpdated -= UpdatePeerList;
				OnPeerListUpdated += new PeerListHandler (UpdatePeerList);
		}

		void OnDestroy ()
		{
				OnPeerListUpdated -= UpdatePeerList;
		}

		void DismissFindPeersDialog ()
		{
				UIManager.instance.HideDialogPanel ();
		}

		// recieved by both client and host. this initaites the loading seq from the UIManager
		void StartGame ()
		{
				BluetoothManager.Instance.StartRace ();
		}

		private void SelectSever (GameObject go)
		{
				if (BluetoothManager.Instance.IsConnectionEstablished) {
						//other opponent connected to me
						return;
				}
				// Update set each row's GameObject name to its peer string, so go.name is the peer
				// identifier passed to ConnectToPeer.
				BluetoothManager.Instance.ConnectToPeer (go.name);
		}

		public void InvokeConnectionFailure ()
		{
				// Cancels any pending delayed call to this method, so it does not run a second
				// time after this call.
				CancelInvoke ("InvokeConnectionFailure");

				BluetoothManager.Instance.m_WaitingToConnect = false;
				BluetoothManager.Instance.IsHost = false;
				BluetoothManager.Instance.IsConnectionEstablished = false;
			
				UIManager.instance.SetUIState (UIState.LocalMultiPlayer);
				Invoke ("InvokeShowConnectionFailureDialog", 0.1f);
		}

		void InvokeShowConnectionFailureDialog ()
		{
				// If the UI state changed during the 0.1 second delay, the dialog is skipped and
				// the buttons are left as they are.
				if (UIManager.instance.uiState == UIState.LocalMultiPlayer) {
						StartButton.SetActive (false);
						SelectChapterButton.SetActive (false);
						SelectChapterLabel.GetComponent<UILabel> ().text = "SELECT CHAPTER";
				
						UIManager instance = UIManager.instance;
						DialogManager dialogManger = instance.dialogManger;
						instance.ShowDialogPanel ();
				
						dialogManger.HideAllDialogContents ();
						dialogManger.headerLabel.text = "CONNECTION FAILURE";
						dialogManger.descriptionLabel.text = "Connection with the Opponent Failed!";
						dialogManger.okbuttonFunction = "DismissDialog";
						dialogManger.objectToNotify = gameObject;
						dialogManger.headerLabel.gameObject.SetActive (true);
						dialogManger.descriptionLabel.gameObject.SetActive (true);
						dialogManger.okButton.gameObject.SetActive (true);
				}
		}

		void DismissDialog ()
		{
				UIManager.instance.HideDialogPanel ();
				// Restarts peer discovery 0.1 seconds after the dialog closes, so a failed
				// connection leads straight back to a new search.
				Invoke ("FindPeers", 0.1f);
		}
	
		// called when peers are found, fires off an event
		public static void OnPeersFound ()
		{
				// peerCount and peerList are static, so every panel reads the same values.
				peerCount = BluetoothManager.Instance._peerList.Count;
				peerList = BluetoothManager.Instance._peerList;
				if (OnPeerListUpdated != null) {
						OnPeerListUpdated ();
				}
		}
	
		void UpdatePeerList ()
		{
				serverListUpdated = true;
				// Unsubscribes so each subscription takes only one list update; FindPeers
				// subscribes again for the next refresh.
				OnPeerListUpdated -= UpdatePeerList;
		}

		public void EnableStartButton ()
		{
				StartButton.SetActive (true);
				FindPeersButton.SetActive (false);
		}

		void Update ()
		{
				if (serverListUpdated) {		
						BluetoothManager.Instance.m_IsRefreshing = false;

						// Old rows are destroyed and the list is cleared before new rows are
						// added, which keeps peers[i] matched to peerList[i] in the loop below.
						foreach (GameObject go in peers) {
								Destroy (go);      	
						}
						peers.Clear ();

						if (peerList.Count > 0) {
								for (int i = 0; i < peerList.Count; ++i) {
										peers.Add (NGUITools.AddChild (serverList.gameObject, rowPrefab));
										serverName = peers [i].GetComponentInChildren<UILabel> ();
										serverName.text = peerList [i];
										peers [i].name = peerList [i];
										peers [i].GetComponent<UIButtonMessage> ().target = gameObject;
										// UIButtonMessage calls SelectSever by name, so the method
										// can stay private but must keep this exact spelling.
										peers [i].GetComponent<UIButtonMessage> ().functionName = "SelectSever";
								}
								// With zero peers the old rows are still removed, but no
								// reposition is done.
								serverList.repositionNow = true;
								serverList.Reposition ();
						}
						serverListUpdated = false;
				}
		}
}
