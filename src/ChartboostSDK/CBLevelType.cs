namespace ChartboostSDK
{
	/**
	 * Level types used to track the players' progress in the game
	 */
	public enum CBLevelType
	{
		/// <summary>
		/// Values start at 1, so a default CBLevelType (0) names no member.
		/// </summary>
		HIGHEST_LEVEL_REACHED = 1, // Highest level such as the player has reached in a progression of levels
		CURRENT_AREA = 2, // Geographical area that the player is currently located in 
		CHARACTER_LEVEL = 3, // The current level of the players character
		OTHER_SEQUENTIAL = 4, // Unspecified level in a sequential progression
		OTHER_NONSEQUENTIAL = 5 // Unspecified level in a nonsequential progression
	}
}
