/*
 * Loads the managers and the splash, which is kept across loads. It checks that the confirm,
 * failed and loader objects start hidden, that one frame loads the garage and shows loader frame
 * 1, and that 0.5 s later frame 2 replaces it.
 */
using UnityEngine;
using Xunit;

public class SplashTests : World
{
	[Fact]
	public void Splash_hides_its_dialogs_then_shows_the_animated_loader_and_loads_the_garage()
	{
		Scenes.Load("Managers");
		Object.DontDestroyOnLoad(Scenes.Load("Splash"));	// kept, to watch its loader after the load
		Assert.False(Scenes.Find("Splash/Confirm").activeSelf);
		Assert.False(Scenes.Find("Splash/Failed").activeSelf);
		Assert.False(Scenes.Find("Splash/Loader").activeSelf);

		Host.Step();
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.True(Scenes.Find("Splash/Loader").activeSelf);
		Assert.True(Scenes.Find("Splash/Loader/1").activeSelf);
		Host.Run(0.5f);
		Assert.True(Scenes.Find("Splash/Loader/2").activeSelf);
		Assert.False(Scenes.Find("Splash/Loader/1").activeSelf);
	}
}
