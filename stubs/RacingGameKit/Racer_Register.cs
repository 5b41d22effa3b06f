// Stand-in for the race kit's Racer_Register (not the vendor's code): a car's link to its race.
using UnityEngine;

namespace RacingGameKit
{
	public class Racer_Register : MonoBehaviour
	{
		public Race_Manager RaceManager;
		public int RacerStanding;
	}
}
