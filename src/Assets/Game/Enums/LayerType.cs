// ReSharper disable InconsistentNaming
namespace Assets.Game.Enums
{
	public enum LayerType: byte
	{
		/// <summary>
		/// Values 8 to 14 sit in Unity's user layer range, above built-in layers 0 to 7.
		/// </summary>
		Balls = 8,
		Queue = 9,
		Queued = 10,
		Wall = 11,
		Dead = 12,
		WallCollision = 13,
		BeamCollision = 14,
	}
}
