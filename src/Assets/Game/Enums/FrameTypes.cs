// ReSharper disable InconsistentNaming

namespace Assets.Game.Enums
{
	public enum FrameTypes : byte
	{
		WinFrame,
		LoseFrame,
		LevelsFrame,
		SplashFrame,
		GameFrame,
		LanguageFrame,
		ShopFrame,
		TutorFrame,
		PegiFrame,
		SettingsFrame,
		QuestsFrame,
		GiftsFrame,
		LoadingVideoFrame,
		TakeGiftFrame,
		HeartsLossFrame,
		LevelLockedFrame,

		/// <summary>
		/// Max follows the last frame, so its value, 16, equals the number of frame types above it.
		/// </summary>
		Max
	}
}
