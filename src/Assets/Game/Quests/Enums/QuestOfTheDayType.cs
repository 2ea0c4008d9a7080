/*
 * Names three quest-of-the-day kinds, Score, Balls and Chain, valued 0 to 2 in declaration order.
 */
namespace Assets.Game.Quests.Enums
{
	public enum QuestOfTheDayType
	{
		Score,
		Balls,
		Chain
	}
}
