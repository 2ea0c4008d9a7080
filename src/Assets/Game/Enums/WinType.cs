// ReSharper disable InconsistentNaming
namespace Assets.Game.Enums
{
	public enum WinType
	{
		C_GIVE_MORE,
		C_DOING_GREAT,
		C_NOT_BAD,
		C_BRILLIANT,
		C_EXCELLENT,
		C_FANTASTIC,
		C_KEEP_IT_UP,
		C_MAGNIFICENT,
		C_PERFECT,
		C_SUPERB,
		C_WELL_DONE,

		/// <summary>
		/// Max follows C_WELL_DONE, so its value, 11, equals the number of entries before it.
		/// </summary>
		Max
	}
}
