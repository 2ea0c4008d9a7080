// ReSharper disable InconsistentNaming
namespace Assets.Game.Enums
{
	public enum SoundType
	{
		Combo,
		Hit,
		Splash,
		Boom,
		BombBoom,
		ElectroBoom,
		BombTick,
		WallHit,
		HitEmpty,
		MechTick,
		Fon,
		/// <summary>
		/// Star_0 to Star_2 take consecutive values 11 to 13, so Star_0 plus an index 0 to 2
		/// reaches each one.
		/// </summary>
		Star_0,
		Star_1,
		Star_2,
		LevelComplete,
		Loss,
		Pegi3,
		QuestPointsUp,
		QuestLevelUp,
		NextFloor,
		GlassCrash_01,
		GlassCrash_02,
		GlassCrash_03
	}
}
