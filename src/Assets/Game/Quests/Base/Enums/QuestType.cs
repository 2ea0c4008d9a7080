// ReSharper disable InconsistentNaming
namespace Assets.Game.Quests.Base.Enums
{
	public enum QuestType
	{
		RateUs,
		ShowVideo,
		QuestOfTheDay,
		Combo,
		DestroyMines,
		BombsUsed,
		ThreeStarsComplete,
		/// <summary>
		/// Max sits last, so its value, 7, counts the quest types before it.
		/// </summary>
		Max
	}
}
