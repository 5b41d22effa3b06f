/*
 * Keeps one background-music player alive across scene loads: the first instance persists and
 * later copies destroy their object. At start, if sound is enabled in preferences, it applies the
 * saved music volume to its AudioSource and the SFX volume to AudioListener, then plays the garage
 * track in the Garage state, or otherwise one of three in-game tracks picked at random, loaded
 * from Resources under SoundTracks and looped.
 */
using UnityEngine;

public class SoundManager: MonoBehaviour {
	
	public delegate void AudioCallback();
	
	protected SoundManager() {}
	public static SoundManager instance = null;
	public AudioSource audioSource;
    public bool playingRaceMusic;
	public bool playingGarageMusic;
    private float bgMusicVolume;
	private AudioCallback _AudioCallback;
	private string[] inGameBGMusics = new string[3]{
		"HeavyVirus - Memories [Creative Commons]",
		"OurAutobiography - Lights",
		"The Ground Above - Keep It Hot"};
	private string garageBGMusic = "AuX - Emotions [Creative Commons]";

	private AudioClip currentClip;

	public static bool isMusicPlaying;
	public static bool isGameMusicPlaying;

    void Awake()
    {
		// Destroy takes effect at the end of the frame, so the lines below still run on a
		// duplicate.
		if(instance == null) 
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (instance != this) 
			Destroy(gameObject);

		bgMusicVolume = PreferenceManager.AudioVolume;
        // Keeps the music at its own volume while AudioListener.volume, set from SFXVolume, scales
        // every other source.
        audioSource.ignoreListenerVolume = true;
		Debug.Log("bgMusicVolume : " + bgMusicVolume);


	}

    void Start()
    {
        if (PreferenceManager.isSoundEnabled)
        {
            audioSource.volume = bgMusicVolume;
			PlayBGMusic();
			UpdateSFXVolume();
        }
        playingRaceMusic = false;
    }
	
	public void ToggleMixRadio()
	{
	}
	
	//Set sound volume
	private void UpdateSFXVolume()
	{
		AudioListener.volume = PreferenceManager.SFXVolume;
	}

	//Mute all background sound
	public void MuteAllMusic() {
		AudioListener.pause = true;
	}

	//Enable all background sound
	public void UnMuteAllMusic() {
		AudioListener.pause = false;
	}

	//Set BG music for In game or lobby
	public void PlayBGMusic()
	{
		Debug.Log ("PlayBGMusic : " + GlobalManager.instance.m_eGameState);
		if (GlobalManager.instance.m_eGameState == EGameState.Garage) 
		{
			currentClip = RandomGarageBGMusic();
			PlaySoundWithCallback(currentClip, GarageAudioFinished);
		} 
		else 
		{
			currentClip = RandomGameBGMusic();
			PlaySoundWithCallback(currentClip, InGameAudioFinished);
		}
	}
	
	public void ModifyBGMusicPitch(float pitch)
	{
		audioSource.pitch = pitch;
	}
	
	/// <summary>
	/// Unpauses the listener, then swaps in the clip, resets pitch to 1 and plays it looping, so
	/// the track repeats until another call replaces it.
	/// </summary>
	public void PlaySoundWithCallback(AudioClip clip, AudioCallback callback) 
	{
		AudioListener.pause = false;
		audioSource.Stop();
		audioSource.clip = clip;
		ModifyBGMusicPitch(1.0f);
		audioSource.Play();
		audioSource.loop = true;
	}

	private void DelayedCallback()
	{
		_AudioCallback();
	}

	//Callback triggers when audio finished
	private void InGameAudioFinished() {
		currentClip = RandomGameBGMusic();
		PlaySoundWithCallback(currentClip, InGameAudioFinished);
	}
	
	//Callback triggers when audio finished
	private void GarageAudioFinished() {
		currentClip = RandomGarageBGMusic();
		PlaySoundWithCallback(currentClip, GarageAudioFinished);
	}

	//Generate random In game background clip
	private AudioClip RandomGameBGMusic() 
	{
		// Integer Random.Range excludes its upper bound, giving index 0, 1 or 2.
		int index = Random.Range(0, inGameBGMusics.Length);
		AudioClip music = Resources.Load("SoundTracks/" + inGameBGMusics[index]) as AudioClip;
		return music;
	}

	//Generate random garage background clip
	private AudioClip RandomGarageBGMusic() 
	{
		AudioClip music = Resources.Load("SoundTracks/" + garageBGMusic) as AudioClip;
		return music;
	}

	//Callback when application is on pause
	void OnApplicationPause(bool pause) { 
		// AudioListener.pause stops every source, so all sound halts while the app is paused.
		if (pause) MuteAllMusic(); else UnMuteAllMusic(); 
	}

	void OnApplicationQuit(){
	}
}
