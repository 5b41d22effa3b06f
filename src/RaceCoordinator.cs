using UnityEngine;

/// <summary>
/// Sits disabled on the "RaceActivator" object until StartBtn's RPC enables it on every player;
/// enabling it starts the race.
/// </summary>
public class RaceCoordinator : MonoBehaviour {

	void OnEnable()
	{
		GameManager.instance.SetInGameState(EInGameState.StartRace);
	}
}
