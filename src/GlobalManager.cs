using UnityEngine;

/// <summary>
/// Holds the game mode and game state for every scene. One instance is kept across scene loads;
/// a copy that a later scene brings is destroyed.
/// </summary>
public class GlobalManager : MonoBehaviour
{
	public static GlobalManager instance;
	public EGameMode m_eGameMode;
	public EGameState m_eGameState;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else if (instance != this) {
			Destroy (gameObject);
		}
	}

	public void SetGameMode (EGameMode mode)
	{
		m_eGameMode = mode;
	}

	public void SetGameState (EGameState state)
	{
		m_eGameState = state;
	}
}
