/*
 * Plays races through the World base and checks the results on the HUD, the cars and the managers.
 * Go loads the managers and the garage and sets the game mode. For local multiplayer it also opens
 * the multiplayer garage and connects a simulated Bluetooth peer. It then taps the level load,
 * runs one Step through the loading scene, and Runs the given race time. Text and On read labels
 * and active flags under Race/HUD, Touches feeds one frame of fingers, and Near compares positions
 * within 1e-3.
 */
using System.Linq;
using RacingGameKit;
using UnityEngine;
using Xunit;

public class RaceTests : World
{
	/// <summary>
	/// The mode is set after Garage has loaded the managers and before the level load, so the race
	/// scene is built in that mode.
	/// </summary>
	static void Go(EGameMode mode, float seconds)
	{
		Garage();
		GlobalManager.instance.SetGameMode(mode);
		if (mode == EGameMode.LocalMultiPlayer)
		{
			Tap("Garage", "LoadLocalMultiPlayer");
			// A peer joins, and one frame runs so the connection is handled before the level load.
			BluetoothRadio.PeerConnects("Bob");
			Host.Step();
		}
		Tap("Garage", "LoadSelectedLevel");
		// As in World.Race, this Step passes through the loading scene, and Run then adds the
		// given seconds.
		Host.Step();
		Host.Run(seconds);
	}

	static string Text(string name) { return Get<UILabel>("Race/HUD/" + name).text; }
	static bool On(string name) { return Scenes.Find("Race/HUD/" + name).activeSelf; }
	static Touch T(float x, float y, TouchPhase phase) { return new Touch { position = new Vector2(x, y), phase = phase }; }
	/// <summary>
	/// Each call is one frame. Touches() with no arguments runs a frame with no finger down, which
	/// the swipe tests use to finish a gesture.
	/// </summary>
	static void Touches(params Touch[] touches) { Input.SetTouches(touches); Host.Step(); }
	/// <summary>
	/// The failure message carries the actual coordinates.
	/// </summary>
	static void Near(Vector3 want, Vector3 got) { Assert.True((want - got).magnitude < 1e-3f, got.x + "," + got.y + "," + got.z); }

	[Fact]
	public void Hud_shows_the_race_and_turns_buttons_into_brake_steering_nitro_slow_motion_camera_and_reset()
	{
		// At 9.3 s the countdown images are gone, since the countdown test sees them hidden by 9
		// s, and the race clock reads 00:01.
		Go(EGameMode.SinglePlayer, 9.3f);
		Assert.Equal("72", Text("Speed"));
		Assert.Equal("Kmh", Text("Unit"));
		Assert.Equal("1/3", Text("Laps"));
		Assert.Equal("00:01", Text("Time"));
		// Standing and Total are checked joined, so the slash may sit in either label.
		Assert.Equal("1/2", Text("Standing") + Text("Total"));
		// Joystick is the default control scheme, as SettingsTests shows.
		Assert.True(On("Joystick") && !On("Tilt") && !On("Touch"));

		var car = Get<NoBtnMobileCarController>("Race/PlayerCar");
		// No release message follows, so the brake and left flags are still set when checked.
		Tap("Race/HUD", "BrakePressed");
		Tap("Race/HUD", "LeftPressed");
		Assert.True(car.brakeApplied && car.leftPressed);
		Tap("Race/HUD", "SlowMoPressed");
		// One slow-motion use drops the time scale to 0.4 and the remaining count from 5 to 4.
		Assert.Equal(0.4f, Time.timeScale);
		Assert.Equal("4", Text("SlowMo"));
		Tap("Race/HUD", "ChangePlayerCamera");
		Assert.True(Get<Race_Camera>("Race/_GameCamera").camWillChange);
		// This controller fills the nitro bar to 0.6 for one use, while AxisCarController reaches
		// 0.8.
		NitroThenReset(() => car.nosCount, 0.6f, car.transform);
	}

	// The NOS button adds one nitro use and fills the bar; reset puts the moved car back at its start.
	static void NitroThenReset(System.Func<int> uses, float bar, Transform car)
	{
		Input.PressButton("NOS");
		Host.Step();
		Assert.Equal(1, uses());
		Assert.Equal(bar, Get<UISlider>("Race/HUD/Nitro").value, 3);
		// The car is moved away first, so the reset has to bring it back to its start at the
		// origin.
		car.position = new Vector3(50, 0, 50);
		Tap("Race/HUD", "ResetCar");
		Near(Vector3.zero, car.position);
	}

	[Fact]
	public void Countdown_shows_three_two_one_go_in_turn_then_hides_them()
	{
		// After 1 s only Three is shown. Each further 2 s shows the next image, and at 9 s none is
		// shown.
		Go(EGameMode.SinglePlayer, 1);
		// Joins the names of the active countdown images in order, giving "" when none is active.
		string shown() => string.Join(",", new[] { "Three", "Two", "One", "Go" }.Where(On));
		Assert.Equal("Three", shown());
		foreach (string image in new[] { "Two", "One", "Go", "" })
		{
			Host.Run(2);
			Assert.Equal(image, shown());
		}
	}

	[Fact]
	public void Nitro_and_slow_motion_stop_after_five_uses()
	{
		// 8.3 s puts the race past the Go image that shows at 7 s.
		Go(EGameMode.SinglePlayer, 8.3f);
		var car = Get<NoBtnMobileCarController>("Race/PlayerCar");
		// Six presses meet a limit of five, so the sixth changes nothing and the status reports
		// none left.
		for (int i = 0; i < 6; i++)
		{
			Input.PressButton("NOS");
			Host.Step();
		}
		Assert.Equal(5, car.nosCount);
		Assert.Equal("NO NOS LEFT", Text("Status"));
		// 7.6 s after each tap the time scale is back to 1, so each slow-motion spell ends within
		// that time.
		for (int i = 0; i < 5; i++)
		{
			Tap("Race/HUD", "SlowMoPressed");
			Host.Run(7.6f);
			Assert.Equal(1f, Time.timeScale);
		}
		// The sixth tap is refused: time stays at 1, the remaining label reads 0, and slowMoCount,
		// which counts uses, stays at 5.
		Tap("Race/HUD", "SlowMoPressed");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("0", Text("SlowMo"));
		Assert.Equal("NO SLO-MO LEFT", Text("Status"));
		Assert.Equal(5, Get<UIGameSceneHUD>("Race/HUD").slowMoCount);
	}

	[Fact]
	public void Single_player_pauses_by_swipe_or_escape_shows_options_resumes_refuses_pause_after_the_finish_restarts_and_quits_to_the_garage()
	{
		Go(EGameMode.SinglePlayer, 0);
		// NOS is turned off in the drivetrain before any race time runs, so the Nitro button stays
		// hidden.
		Get<Drivetrain>("Race/PlayerCar").isNOSActivatedInTheCar = false;
		Host.Run(8.3f);
		Assert.False(On("Nitro"));
		// A swipe from y 700 down to y 300, lifted and followed by an empty frame, opens the pause
		// panel and stops time.
		Touches(T(500, 700, TouchPhase.Began));
		Touches(T(500, 300, TouchPhase.Moved));
		Touches(T(500, 300, TouchPhase.Ended));
		Touches();
		Assert.True(On("Pause"));
		Assert.Equal(0f, Time.timeScale);
		// Escape toggles the pause off and restores time. A second Escape pauses again before the
		// options are opened.
		Key(KeyCode.Escape);
		Assert.False(On("Pause") || On("Nitro"));
		Assert.Equal(1f, Time.timeScale);
		Key(KeyCode.Escape);
		Tap("Race/HUD", "LoadOptionScreen");
		// The options screen is a clone under the UI camera, and the pause panel stays active
		// beneath it.
		GameObject options = Scenes.Find("Race/UICamera/OptionsScreen(Clone)");
		Assert.True(options.activeSelf && On("Pause"));
		Tap("Race/HUD", "ResumeGame");
		Assert.False(options.activeSelf || On("Pause"));
		Assert.Equal(1f, Time.timeScale);
		// Once the race is marked finished, Escape no longer pauses.
		Get<Race_Manager>("Race/_RaceManager").IsRaceFinished = true;
		Key(KeyCode.Escape);
		Assert.False(On("Pause"));
		// The old root is kept to show that the restart builds a new Race object. RetartGame is
		// the message name the HUD receives.
		GameObject race = GameObject.Find("Race");
		Tap("Race/HUD", "RetartGame");
		Assert.Contains("Restart Level", AdAndIAPManager.instance.loggedEvents);
		Host.Run(1);
		Assert.NotSame(race, GameObject.Find("Race"));
		// The new race starts its countdown again.
		Assert.True(On("Three"));

		Tap("Race/HUD", "QuitGame");
		Host.Run(0.1f);
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.Equal(UIState.MainMenu, UIManager.instance.uiState);
	}

	[Fact]
	public void Bluetooth_pause_resume_and_quit_tell_the_peer_while_online_pause_keeps_time_and_quit_only_disconnects()
	{
		// In local multiplayer, each pause and resume sends one letter to the peer: P on pause and
		// R on resume. The pause panel has no Restart there.
		Go(EGameMode.LocalMultiPlayer, 8.3f);
		Key(KeyCode.Escape);
		Assert.Equal("P", BluetoothRadio.Sent.Last());
		Assert.True(On("Pause") && !On("Pause/Restart"));
		Assert.Equal(0f, Time.timeScale);
		Key(KeyCode.Escape);
		Assert.Equal("R", BluetoothRadio.Sent.Last());
		Assert.Equal(1f, Time.timeScale);
		Host.Run(2.1f);
		Assert.True(BluetoothManager.Instance.IsRaceStartted);

		// The mode is switched mid-race. An online pause shows the panel but keeps time at 1.
		GlobalManager.instance.SetGameMode(EGameMode.OnlineMultiplayer);
		Key(KeyCode.Escape);
		Assert.True(On("Pause"));
		Assert.Equal(1f, Time.timeScale);
		// Online quit only disconnects from Photon, and the race scene stays loaded.
		Tap("Race/HUD", "QuitGame");
		Assert.True(PhotonManager.SharedInstance.m_DisConnectedFromPhoton);
		Assert.NotNull(GameObject.Find("Race"));

		GlobalManager.instance.SetGameMode(EGameMode.LocalMultiPlayer);
		// Local multiplayer quit sends O to the peer and unloads the race.
		Tap("Race/HUD", "QuitGame");
		Assert.Equal("O", BluetoothRadio.Sent.Last());
		Assert.Null(GameObject.Find("Race"));
	}

	[Fact]
	public void A_car_driven_by_AxisCarController_gets_nitro_and_its_reset_works()
	{
		// Race(0) runs no race time, so the default controller is disabled and AxisCarController
		// added before the car is driven. The new controller counts its uses in nosCounter.
		Race(0);
		GameObject player = Scenes.Find("Race/PlayerCar");
		player.GetComponent<NoBtnMobileCarController>().enabled = false;
		var axis = player.AddComponent<AxisCarController>();
		Host.Run(8.3f);
		NitroThenReset(() => axis.nosCounter, 0.8f, player.transform);
	}

	[Fact]
	public void Without_touch_control_a_still_finger_brakes_on_the_right_half_handbrakes_on_the_left_and_a_swipe_up_fires_nitro()
	{
		Go(EGameMode.SinglePlayer, 8.3f);
		// Touch control is switched off after the race loads, so the finger rules below apply.
		GameManager.instance.isTouchControl = false;
		var car = Get<NoBtnMobileCarController>("Race/PlayerCar");
		// A still finger at x 1500 counts as the right half and brakes. A still finger at x 500
		// counts as the left half and handbrakes.
		Touches(T(100, 500, TouchPhase.Moved), T(1500, 500, TouchPhase.Stationary));
		Assert.True(car.brakeApplied && !car.handBrakeApplied);
		Touches(T(1500, 500, TouchPhase.Moved), T(500, 500, TouchPhase.Stationary));
		Assert.True(car.handBrakeApplied && !car.brakeApplied);
		// The same still finger at x 500 listed first, with the moving finger second, applies
		// neither, so the order of touches matters.
		Touches(T(500, 500, TouchPhase.Stationary), T(1500, 500, TouchPhase.Moved));
		Assert.False(car.handBrakeApplied || car.brakeApplied);
		// A swipe upward, from y 100 to 300, fires one nitro use and, unlike the downward swipe,
		// does not pause.
		Touches(T(100, 100, TouchPhase.Began));
		Touches(T(100, 300, TouchPhase.Moved));
		Touches(T(100, 300, TouchPhase.Ended));
		Assert.Equal(1, car.nosCount);
		Assert.False(On("Pause"));
	}

	[Fact]
	public void AI_car_starts_on_its_grid_slot_and_steers_and_throttles_towards_the_next_waypoint()
	{
		Race(0.1f);
		var ai = Get<AICarController>("Race/AICar");
		// After 0.1 s the AI car sits on grid slot (3, 0, -10) and aims at node 1. With d =
		// sqrt(12109) ≈ 110.041, steering is -3/d ≈ -0.0273 and throttle is 107/d ≈ 0.9724,
		// checked to four decimals.
		Near(new Vector3(3, 0, -10), ai.transform.position);
		Assert.Equal(1, ai.m_iCurrentNode);
		float d = (float)System.Math.Sqrt(12109);
		Assert.Equal(-3 / d, ai.steering, 4);
		Assert.Equal(107 / d, ai.throttle, 4);
	}

	[Fact]
	public void AI_brakes_only_in_the_near_right_turn_bands_moves_on_within_15_loops_and_is_put_back_when_stuck_or_fallen()
	{
		Race(0.1f);
		var ai = Get<AICarController>("Race/AICar");
		var body = ai.GetComponent<Rigidbody>();
		// With zero velocity, one Step freezes rotation and puts the car back on x 0, between z
		// -30 and 0.
		body.velocity = Vector3.zero;
		Host.Step();
		Assert.True(body.freezeRotation);
		Assert.True(ai.transform.position.x == 0 && ai.transform.position.z <= 0 && ai.transform.position.z >= -30);
		body.velocity = new Vector3(0, 0, 10);

		// Places the car at offset (x, 0, z) short of the next waypoint, still moving at 10 along
		// z, and reads the brake after two frames.
		float brake(float x, float z)
		{
			ai.transform.position = Scenes.Find("Race/Waypoints/WP" + (ai.m_iCurrentNode + 1)).transform.position - new Vector3(x, 0, z);
			Host.Step();
			Host.Step();
			return ai.brake;
		}
		// (12, 13) gives 0.2 and (20, 20) gives 0.25. (12, 20), (13, 9) and the mirrored (-20, 20)
		// give 0, and the node stays 1.
		Assert.Equal(0.2f, brake(12, 13));
		Assert.Equal(0.25f, brake(20, 20));
		Assert.Equal(0f, brake(12, 20));
		Assert.Equal(0f, brake(13, 9));
		Assert.Equal(0f, brake(-20, 20));
		Assert.Equal(1, ai.m_iCurrentNode);
		// Close in at (7, 8) the car brakes at 0.1 and moves on to node 2. The step after that
		// wraps the node to 0.
		Assert.Equal(0.1f, brake(7, 8));
		Assert.Equal(2, ai.m_iCurrentNode);
		Assert.Equal(0f, brake(11, 9));
		Assert.Equal(0, ai.m_iCurrentNode);

		// With y below 0 the car counts as fallen and is put back at x 100, y 0, with z between 70
		// and 100.
		ai.transform.position = new Vector3(50, -5, 300);
		Host.Step();
		Assert.True(ai.transform.position.x == 100 && ai.transform.position.y == 0 && ai.transform.position.z >= 70 && ai.transform.position.z <= 100);
	}

	[Fact]
	public void Each_AI_car_takes_the_grid_slot_of_its_index_and_stays_there_while_standing_still()
	{
		Race(0);
		GameObject first = Scenes.Find("Race/AICar");
		// The clone gets the first car's front axle and zero velocity. With both in aiCars, index
		// 1 ends up offset by (3, 0, -10) from index 0.
		GameObject second = Object.Instantiate(first);
		second.GetComponent<Axles>().frontAxle = first.GetComponent<Axles>().frontAxle;
		second.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Get<Race_Manager>("Race/_RaceManager").aiCars = new[] { first, second };
		Host.Run(0.5f);
		Near(new Vector3(3, 0, -10), first.transform.position);
		Near(new Vector3(6, 0, -20), second.transform.position);
	}
}
