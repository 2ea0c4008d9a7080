// ReSharper disable InconsistentNaming
namespace Assets.Game.Enums
{
	/// <summary>
	/// Byte-backed with implicit values 0 to 4; inserting a member renumbers later ones.
	/// </summary>
	public enum BallState: byte
	{
		Queue,
		Game,
		Dark,
		Dead,
		Glass
	}
}
