// Stand-in for the race kit's RaceTypeEnum (not the vendor's code).
namespace RacingGameKit
{
	public enum RaceTypeEnum
	{
		Circuit,
		P2P
	}
}
