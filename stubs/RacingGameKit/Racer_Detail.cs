// Stand-in for the race kit's Racer_Detail (not the vendor's code): one racer's entry in the race.
namespace RacingGameKit
{
	public class Racer_Detail
	{
		public int MultiplayerRacerID;
		public bool RacerFinished;
		public bool RacerDestroyed;
		public float RacerTotalTime;
	}
}
