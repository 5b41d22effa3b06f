using UnityEngine;

/// <summary>
/// race select
/// </summary>
public class UILevelSelection : MonoBehaviour
{
		/// <summary>
		/// Horizontal spacing between race panels, in world units.
		/// </summary>
		private const float LEVELPANELOFFSET = 0.4f;
		public GameObject levelPrefab;
		public GameObject levelUIPanel;
		public GameObject WrapContent;
		public LevelProgressionManager levelProgressionData;

		private GameObject[] levels;
		private UIDragScrollView uiDragUIScrollView;
		private UIScrollView uiScrollView;
		private GameObject selectedLevel;
		private GameObject lastSelectedLevel;
		private int levelCount = 60;

		void Start ()
		{
				// Wrap content stays off while the panels are created and placed, and is enabled
				// only after the last one is positioned.
				WrapContent.GetComponent<UIWrapContent> ().enabled = false;
				uiDragUIScrollView = levelPrefab.GetComponent<UIDragScrollView> ();
				uiScrollView = levelUIPanel.GetComponent<UIScrollView> ();
				levels = new GameObject[levelCount];
				SetupLevelPanels ();
		}

		// sets the position of all level panels in the levelUIPanel. creates a new level panel based on the levelCount
		// levelCount should be equal to total number of levels in that chapter
		void SetupLevelPanels ()
		{
				// Panel i sits at panel x + 0.4 * (i + 1), so race 1 is at +0.4 and race 3 at
				// +1.2.
				float posX = LEVELPANELOFFSET;
				for (int i = 0; i < levelCount; i++) {
						levels [i] = NGUITools.AddChild (WrapContent, levelPrefab);
						levels [i].transform.position = new Vector3 (levelUIPanel.transform.position.x + posX, levelUIPanel.transform.position.y, levelUIPanel.transform.position.z);
						posX += LEVELPANELOFFSET;
						uiDragUIScrollView.scrollView = uiScrollView;
						// Race numbers are 1-based: array index 0 is race 1.
						levels [i].GetComponent<Level> ().levelName = i + 1;
						// Button messages from every panel are sent to this object.
						levels [i].gameObject.GetComponent<UIButtonMessage> ().target = gameObject;

						UpdateLevelData (levels [i], i);
				}
		
				WrapContent.GetComponent<UIWrapContent> ().enabled = true;
		}

		// updates the race panel with the race info from the xml
		void UpdateLevelData (GameObject levelGO, int levelNO)
		{
				Level level = levelGO.GetComponent<Level> ();
				int levelName = levelNO + 1;
				// Index 0 reads the "Race1" entry; the same key is used for type, rewards and lock
				// state.
				string key = "Race" + levelName;
				level.levelNumber.text = levelName.ToString ();

				// displays the race type sprites based on the xml file
				if (levelProgressionData.GetRaceType (key).Equals ("sprint")) {
						level.raceType.spriteName = "SprintIcon";
				} else if (levelProgressionData.GetRaceType (key).Equals ("circuit")) {
						level.raceType.spriteName = "CircuitIcon";
				}

				level.respectLabel.text = levelProgressionData.GetRespectEarned (key).ToString ();
				level.cashLabel.text = levelProgressionData.GetCashEarned (key).ToString ();
			
				// A locked race shows the lock icon in place of the race type icon.
				if (levelProgressionData.IsRaceLocked (key)) {
						level.lockIcon.gameObject.SetActive (true);
						level.raceType.gameObject.SetActive (false);
						level.isLevelLocked = true;
				} else {
						level.lockIcon.gameObject.SetActive (false);
						level.raceType.gameObject.SetActive (true);
						level.levelNumber.gameObject.SetActive (true);
						level.isLevelLocked = false;
				}
				
				levelUIPanel.GetComponent<UIPanel> ().Refresh ();
		}

		public void SelectLevel (GameObject go)
		{
				Level level = go.GetComponent<Level> ();
				UIManager.instance.SelectLevel (level.levelName, level.isLevelLocked);
				
				// restores the color of the previously selected level
				if (selectedLevel) {
						lastSelectedLevel = selectedLevel;
				}
				
				selectedLevel = go;
				
				if (lastSelectedLevel) {
						lastSelectedLevel.GetComponent<UISprite> ().color = lastSelectedLevel.GetComponent<Level> ().normal;
						lastSelectedLevel.GetComponent<Level> ().selectedLevel = false;
				}
		}

		public void SelectCar ()
		{
				//In Local mp, send the race to the peer and load into it.
				if (GlobalManager.instance.m_eGameMode == EGameMode.LocalMultiPlayer) {
						BluetoothManager.Instance.StartRace ();
				} else {
						UIManager.instance.SelectCar ();
				}
		}
}
