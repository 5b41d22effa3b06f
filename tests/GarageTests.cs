/*
 * Drives the garage menus by sending messages to scene objects and checks which screens show, the
 * UI state and the saved preferences that follow. Levels opens chapter 1's race list from the main
 * menu the way a player would. Tutorial builds a tutorial with three page dots, a centring
 * component and a hidden skip dialog before running one step. Shown reads only an object's own
 * active flag, not whether its parents are active.
 */
using UnityEngine;
using Xunit;

public class GarageTests : World
{
	static bool Shown(string screen) { return Scenes.Find("Garage/" + screen).activeSelf; }

	/// <summary>
	/// Races are counted from 1, so Panel(3) is the Wrap's child at index 2; the Wrap's children
	/// are expected in race order.
	/// </summary>
	static GameObject Panel(int number) { return Scenes.Find("Garage/Levels/Panel/Wrap").transform.GetChild(number - 1).gameObject; }

	static void Levels()
	{
		Garage();
		Tap("Garage/MainMenu", "LoadSinglePLayer");
		Tap("Garage/Chapters/1", "OnClick");
	}

	static UITutorial Tutorial()
	{
		Scenes.Load("Managers");
		UITutorial tutorial = new GameObject("Tutorial").AddComponent<UITutorial>();
		tutorial.pagination = new UISprite[3];
		// Every field is set before the single Host.Step, so the frame that step runs finds the
		// tutorial fully wired.
		for (int i = 0; i < 3; i++)
			tutorial.pagination[i] = new GameObject("Dot").AddComponent<UISprite>();
		tutorial.uiCenterOnChild = tutorial.gameObject.AddComponent<UICenterOnChild>();
		tutorial.skipTutDialog = new GameObject("Skip");
		Host.Step();
		return tutorial;
	}

	[Fact]
	public void Main_menu_single_player_opens_the_chapters()
	{
		Garage();
		Tap("Garage/MainMenu", "LoadSinglePLayer");
		Assert.Equal(EGameMode.SinglePlayer, GlobalManager.instance.m_eGameMode);
		Assert.True(Shown("Chapters"));
		Assert.False(Shown("MainMenu"));
	}

	[Fact]
	public void Main_menu_multiplayer_does_nothing_without_a_network_and_opens_the_multiplayer_screen_with_one()
	{
		Garage();
		// With no network the tap must leave the state at the main menu and keep the multiplayer
		// screen hidden; carrier data then counts as a network and opens it.
		Application.internetReachability = NetworkReachability.NotReachable;
		Tap("Garage/MainMenu", "LoadMultiPlayer");
		Assert.Equal(UIState.MainMenu, UIManager.instance.uiState);
		Assert.False(Shown("MultiPlayer"));

		Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		Tap("Garage/MainMenu", "LoadMultiPlayer");
		Assert.True(Shown("MultiPlayer"));
		Assert.False(Shown("MainMenu"));
	}

	[Fact]
	public void Race_selection_lays_out_60_races_from_the_data_takes_an_open_one_and_goes_on_to_the_cars()
	{
		Levels();
		// The Wrap holds one panel per race, 60 in all.
		Assert.Equal(60, Scenes.Find("Garage/Levels/Panel/Wrap").transform.childCount);
		Level race3 = Panel(3).GetComponent<Level>(), race11 = Panel(11).GetComponent<Level>();
		Assert.Equal("3", race3.levelNumber.text);
		// Race 3 is a circuit and race 1 a sprint, and race 3 shows 150 respect and 1000 cash, all
		// read from the race data.
		Assert.Equal("CircuitIcon", race3.raceType.spriteName);
		Assert.Equal("SprintIcon", Panel(1).GetComponent<Level>().raceType.spriteName);
		Assert.Equal("150", race3.respectLabel.text);
		Assert.Equal("1000", race3.cashLabel.text);
		// An open race shows its type icon and hides the lock; locked race 11 does the reverse.
		Assert.True(race3.raceType.gameObject.activeSelf);
		Assert.False(race3.lockIcon.gameObject.activeSelf);
		Assert.True(race11.isLevelLocked);
		Assert.True(race11.lockIcon.gameObject.activeSelf);
		Assert.False(race11.raceType.gameObject.activeSelf);
		// The last panel sits 24 units right of the Panel's origin, compared to 3 decimal places.
		Assert.Equal(Scenes.Find("Garage/Levels/Panel").transform.position.x + 24f, Panel(60).transform.position.x, 3);

		// The click goes straight to the panel, and the selection is read only after a step.
		Panel(3).SendMessage("OnClick");
		Host.Step();
		Assert.Equal(3, PreferenceManager.selectedLevel);
		// In single player, next leads to car selection.
		Tap("Garage/Levels", "SelectCar");
		Assert.Equal(UIState.CarSelection, UIManager.instance.uiState);
		Assert.True(Shown("Cars"));
	}

	[Fact]
	public void Race_selection_ignores_a_locked_race_and_in_local_multiplayer_goes_into_the_race()
	{
		Levels();
		// Race 10 is clicked first and locked race 11 second; the selection must stay at 10, so
		// the locked click is ignored rather than overwriting it.
		Panel(10).SendMessage("OnClick");
		Panel(11).SendMessage("OnClick");
		Host.Step();
		Assert.Equal(10, PreferenceManager.selectedLevel);

		// In local multiplayer the same button skips car selection: the loading scene starts while
		// the UI state stays at level selection.
		GlobalManager.instance.SetGameMode(EGameMode.LocalMultiPlayer);
		Tap("Garage/Levels", "SelectCar");
		Assert.Equal("LoadingScene", Application.loadedLevelName);
		Assert.Equal(UIState.LevelSelection, UIManager.instance.uiState);
	}

	[Fact]
	public void Top_bar_shows_cash_and_respect_refreshes_them_on_demand_and_shows_off_the_main_menu_only()
	{
		Garage();
		UILabel cash = Get<UILabel>("Garage/TopBar/Cash"), respect = Get<UILabel>("Garage/TopBar/Respect");
		Assert.Equal("1000", cash.text);
		PreferenceManager.bankBalance = 2500;
		PreferenceManager.respect = 40;
		// The labels are read after the static update calls, which copy in the current balance and
		// respect.
		UITopUIPanel.UpdateCashLabel();
		UITopUIPanel.UpdateRespectLabel();
		Assert.Equal("2500", cash.text);
		Assert.Equal("40", respect.text);

		// The bar must show on the chapters screen and hide again once back returns to the main
		// menu.
		Tap("Garage/MainMenu", "LoadSinglePLayer");
		Assert.True(Shown("TopBar"));
		Tap("Garage/TopBar", "UIBackButtonPressed");
		Assert.False(Shown("TopBar"));

		// Once the garage loads again, the static update reaches only the new scene's label: the
		// old label keeps 2500 while the new one shows 3000.
		Application.LoadLevel("Garage");
		Host.Step();
		PreferenceManager.bankBalance = 3000;
		UITopUIPanel.UpdateCashLabel();
		Assert.Equal("2500", cash.text);
		Assert.Equal("3000", Get<UILabel>("Garage/TopBar/Cash").text);
	}

	[Fact]
	public void Top_bar_back_moves_one_screen_up_quits_from_the_main_menu_and_closes_an_open_dialog()
	{
		Garage();
		// Back on the main menu asks the application to quit.
		Tap("Garage/TopBar", "UIBackButtonPressed");
		Assert.True(Application.quitRequested);

		Tap("Garage/MainMenu", "LoadSinglePLayer");
		Tap("Garage/Chapters/1", "OnClick");
		Tap("Garage/Levels", "SelectCar");
		// From the car screen, each back moves one screen up in this order and ends at the main
		// menu.
		foreach (string screen in new[] { "Levels", "Chapters", "MainMenu" })
		{
			Tap("Garage/TopBar", "UIBackButtonPressed");
			Assert.True(Shown(screen));
		}
		Assert.Equal(UIState.MainMenu, UIManager.instance.uiState);

		Tap("Garage/MainMenu", "LoadSinglePLayer");
		// A dialog open over the chapters screen is closed by back, which leaves the chapters
		// screen showing instead of moving up.
		UIManager.instance.ShowDialogPanel();
		UIManager.instance.SetUIState(UIState.DialogScreen);
		Tap("Garage/TopBar", "UIBackButtonPressed");
		Assert.False(Shown("Dialog(Clone)"));
		Assert.True(Shown("Chapters"));
	}

	[Fact]
	public void Tutorial_marks_the_page_in_view_and_toggles_the_skip_dialog_on_escape()
	{
		UITutorial tutorial = Tutorial();
		// The page in view uses the sprite PageFill and the other dots use Page, so page one is
		// marked at the start.
		Assert.Equal("PageFill", tutorial.pagination[0].spriteName);
		Assert.False(tutorial.skipTutDialog.activeSelf);
		// Centring on a child named 3 is expected to move the mark to the third dot, index 2,
		// which means the page is taken from the child's name.
		tutorial.uiCenterOnChild.CenterOn(new GameObject("3").transform);
		Assert.Equal("Page", tutorial.pagination[0].spriteName);
		Assert.Equal("PageFill", tutorial.pagination[2].spriteName);

		// Each Escape toggles the skip dialog.
		Key(KeyCode.Escape);
		Assert.True(tutorial.skipTutDialog.activeSelf);
		Key(KeyCode.Escape);
		Assert.False(tutorial.skipTutDialog.activeSelf);
	}

	[Fact]
	public void Tutorial_skip_goes_into_chapter_1_story_race_in_single_player_only_while_it_is_pending()
	{
		// The tutorial is kept across scene loads, so the second SkipTutorial tap still finds it
		// after the first has loaded the loading scene.
		Object.DontDestroyOnLoad(Tutorial().gameObject);
		// With only the tutorial pending, skipping clears the flag and loads the loading scene,
		// but it keeps chapter 2 and race 5 and sets no game mode.
		PreferenceManager.showTutorial = true;
		PreferenceManager.selectedChapter = 2;
		PreferenceManager.selectedLevel = 5;
		Tap("Tutorial", "SkipTutorial");
		Assert.False(PreferenceManager.showTutorial);
		Assert.Equal("LoadingScene", Application.loadedLevelName);
		Assert.Equal(2, PreferenceManager.selectedChapter);
		Assert.Equal(5, PreferenceManager.selectedLevel);
		Assert.Equal(EGameMode.None, GlobalManager.instance.m_eGameMode);

		// When the story race is pending too, skipping picks chapter 1, level 0 and single player.
		PreferenceManager.showStoryLevel = true;
		Tap("Tutorial", "SkipTutorial");
		Assert.Equal(1, PreferenceManager.selectedChapter);
		Assert.Equal(0, PreferenceManager.selectedLevel);
		Assert.Equal(EGameMode.SinglePlayer, GlobalManager.instance.m_eGameMode);
	}
}
