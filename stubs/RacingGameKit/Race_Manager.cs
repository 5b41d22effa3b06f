// Stand-in for the race kit's Race_Manager (not the vendor's code): counts the start down from 8,
// then times the race until it is finished.
using System.Collections.Generic;
using UnityEngine;

namespace RacingGameKit
{
	public class Race_Manager : MonoBehaviour
	{
		public GameObject[] aiCars;
		public RaceTypeEnum RaceType;
		public int RaceLaps;
		public int RaceActiveLap;
		public int RacePlayers;
		public bool isCounting;
		public float CurrentCount = 8f;
		public bool IsRaceReady;
		public bool IsRaceStarted;
		public bool IsRaceFinished;
		public bool IsCameraInitialized;
		public float TimeTotal;
		public List<Racer_Detail> RegisteredRacers = new List<Racer_Detail>();

		public List<Racer_Detail> ListRacers { get { return RegisteredRacers; } }

		public void StartRace()
		{
			isCounting = true;
		}

		void Update()
		{
			if (isCounting)
			{
				CurrentCount -= Time.deltaTime;
				if (CurrentCount <= 0f)
				{
					CurrentCount = 0f;
					IsRaceStarted = true;
					isCounting = false;
				}
			}
			else if (IsRaceStarted && !IsRaceFinished)
			{
				TimeTotal += Time.deltaTime;
			}
		}

		public void InvokeShowErrorInConnectionDialog()
		{
			PhotonManager.SharedInstance.InvokeErrorInConnectionDialog();
		}
	}
}
