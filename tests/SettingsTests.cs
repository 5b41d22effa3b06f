/*
 * Checks what the game keeps between launches and scenes. A Host.Reset inside a test keeps the
 * data folder World chose, so it acts as a relaunch that reads the same PlayerPrefs and purchase
 * files. The tests cover the PreferenceManager defaults and saved changes, and PurchaseManager's
 * JSON written and read by a new manager. They also cover SoundManager's track choice per scene
 * and its keeping of its first instance.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests : World
{
	[Fact]
	public void First_launch_wipes_old_keys_then_writes_and_saves_the_defaults()
	{
		// A key set before the first launch is wiped when the managers load.
		PlayerPrefs.SetInt("old", 1);
		Scenes.Load("Managers");
		Host.Reset();	// the next launch reads the saved file
		Assert.False(PlayerPrefs.HasKey("old"));
		Assert.Equal("BMW_M3_E92_Coupe", PreferenceManager.SelectedCar);
		// Each car's properties are a pipe-separated string of 23 fields. This car and
		// Mustang_Boss differ only in three of the hex fields.
		Assert.Equal("1|1|1|1|1|1|1|1|1|1|1|1|0|0|0|0|0|3078FF|FFFFFF|2b2b2b|1|ffffff|3", PreferenceManager.CarProperties);
		Assert.Equal("1|1|1|1|1|1|1|1|1|1|1|1|0|0|0|0|0|ff9933|bebebe|2b2b2b|1|000000|3", PlayerPrefs.GetString("Mustang_Boss"));
		Assert.True(PreferenceManager.isSoundEnabled && PreferenceManager.isTouchControl && PreferenceManager.adsEnabled);
		Assert.Equal(0.75f, PreferenceManager.AudioVolume);
		Assert.Equal(0.75f, PreferenceManager.SFXVolume);
		Assert.Equal(0.5f, PreferenceManager.TiltSensitivity);
		Assert.Equal("Kmh", PreferenceManager.SpeedUnit);
		Assert.Equal("GUEST", PreferenceManager.playerName);
		Assert.Equal("Joystick", PreferenceManager.controlScheme);
		Assert.Equal(1000, PreferenceManager.bankBalance);
	}

	[Fact]
	public void Settings_changed_in_the_garage_survive_back_to_quit_and_a_later_launch()
	{
		Garage();
		PreferenceManager.SpeedUnit = "Mph";
		PreferenceManager.playerName = "ANN";
		PreferenceManager.bankBalance = 2500;
		// The back button in the garage requests quit, and the changed values are on disk by then.
		Tap("Garage/TopBar", "UIBackButtonPressed");
		Assert.True(Application.quitRequested);
		Host.Reset();	// same persistentDataPath: the same PlayerPrefs file
		Scenes.Load("Managers");
		Assert.Equal("Mph", PreferenceManager.SpeedUnit);
		Assert.Equal("ANN", PreferenceManager.playerName);
		Assert.Equal(2500, PreferenceManager.bankBalance);
	}

	[Fact]
	public void Purchases_are_read_from_the_file_changed_saved_and_read_back_by_a_new_manager()
	{
		// As these checks read it, each car maps to a list per part, and the first list holds Rim
		// items by index.
		File.WriteAllText(Application.persistentDataPath + "/ItemPurchaseInfo.json", "{\"Audi\":[[true]],\"BMW\":[[false,true],[false]]}");
		PurchaseManager store = new GameObject("Store").AddComponent<PurchaseManager>();
		Assert.True(store.GetPurchaseItemState("Audi", ECarParts.Rim, 0));
		Assert.False(store.GetPurchaseItemState("BMW", ECarParts.Rim, 0));
		Assert.True(store.GetPurchaseItemState("BMW", ECarParts.Rim, 1));
		// RoofScoop index 0 is new for BMW. SavePurchaseItemInfo writes it, and a second manager
		// reads it back together with the untouched Rim entry.
		store.SetPurchaseItemState("BMW", ECarParts.RoofScoop, 0, true);
		store.SavePurchaseItemInfo();

		store = new GameObject("Store").AddComponent<PurchaseManager>();
		Assert.True(store.GetPurchaseItemState("BMW", ECarParts.RoofScoop, 0));
		Assert.True(store.GetPurchaseItemState("BMW", ECarParts.Rim, 1));
	}

	[Fact]
	public void Without_a_file_nothing_is_purchased_and_the_first_purchase_is_saved_for_the_next_launch()
	{
		// The fresh data folder has no purchase file, so the item reads as not bought.
		PurchaseManager store = new GameObject("Store").AddComponent<PurchaseManager>();
		Assert.False(store.GetPurchaseItemState("Audi", ECarParts.Rim, 2));
		store.SetPurchaseItemState("Audi", ECarParts.Rim, 2, true);
		store.SavePurchaseItemInfo();
		Host.Reset();
		store = new GameObject("Store").AddComponent<PurchaseManager>();
		Assert.True(store.GetPurchaseItemState("Audi", ECarParts.Rim, 2));
		// Only the item that was set is stored, and its neighbour stays false.
		Assert.False(store.GetPurchaseItemState("Audi", ECarParts.Rim, 1));
	}

	[Fact]
	public void Music_plays_the_garage_track_in_the_garage_and_a_race_track_in_the_race_looping_at_the_saved_volumes()
	{
		PlayerPrefs.SetInt("1", 1);	// not a first launch
		PreferenceManager.isSoundEnabled = true;
		PreferenceManager.AudioVolume = 0.3f;
		PreferenceManager.SFXVolume = 0.6f;
		PlayerPrefs.Save();
		// Loads Managers, then Splash, and within 0.5 s the splash has loaded the garage.
		Scenes.Load("Managers");
		Scenes.Load("Splash");
		Host.Run(0.5f);
		Assert.Equal("Garage", Application.loadedLevelName);
		AudioSource music = SoundManager.instance.audioSource;
		Assert.Equal("AuX - Emotions [Creative Commons]", music.clip.name);
		// The music ignores listener volume, so AudioVolume sets the source at 0.3 and SFXVolume
		// sets the listener at 0.6, apart from each other.
		Assert.True(music.isPlaying && music.loop && music.ignoreListenerVolume);
		Assert.Equal(0.3f, music.volume);
		Assert.Equal(0.6f, AudioListener.volume);
		// Application pause pauses the audio listener, and resuming unpauses it.
		Host.Broadcast("OnApplicationPause", true);
		Assert.True(AudioListener.pause);
		Host.Broadcast("OnApplicationPause", false);
		Assert.False(AudioListener.pause);

		Tap("Garage", "LoadSelectedLevel");
		Host.Run(0.1f);
		Assert.Equal("Race", Application.loadedLevelName);
		// The race picks one of three tracks on the same source, still looping.
		Assert.Contains(music.clip.name, new[] { "HeavyVirus - Memories [Creative Commons]", "OurAutobiography - Lights", "The Ground Above - Keep It Hot" });
		Assert.True(music.isPlaying && music.loop);
	}

	[Fact]
	public void Music_keeps_its_first_instance_through_a_scene_load_and_destroys_a_later_one()
	{
		// The first instance outlives a scene load, and one made afterwards is destroyed within a
		// frame. Destroyed Unity objects convert to false.
		SoundManager first = Music();
		Application.LoadLevel("Splash");
		Host.Step();
		SoundManager second = Music();
		Host.Step();
		Assert.True(first);
		Assert.False(second);
		Assert.Same(first, SoundManager.instance);
	}

	/// <summary>A SoundManager alone on its object, its source set before Awake as a scene sets it.</summary>
	static SoundManager Music()
	{
		GameObject go = new GameObject("Music");
		// While the object is inactive, Awake waits until SetActive(true), so audioSource is set
		// before Awake runs.
		go.SetActive(false);
		SoundManager music = go.AddComponent<SoundManager>();
		music.audioSource = go.AddComponent<AudioSource>();
		go.SetActive(true);
		return music;
	}
}
