/*
 * Names leaderboard kinds; Points, value 0, is the only one defined.
 */
namespace Assets.Game.Enums
{
	public enum LeaderBoardType
	{
		Points
	}
}
