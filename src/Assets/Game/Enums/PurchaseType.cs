// ReSharper disable InconsistentNaming
namespace Assets.Game.Enums
{
	/// <summary>
	/// Byte-backed, with values 0 to 7 in declaration order, so reordering changes each number.
	/// </summary>
	public enum PurchaseType: byte
	{
		freebombs,
		disableads,
		bombpack5,
		bombpack10,
		bombpack30,
		bombpack60,
		restorehearts,
		unblocklevels
	}
}
