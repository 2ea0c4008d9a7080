/*
 * Enumerates special states; None is 3, and Multy, SpecBomb and SpecElectro follow at 4 to 6.
 */
namespace Assets.Game.Enums
{
	public enum SpecState
	{
		Simple,
		Bomb,
		Electro,
		None,

		Multy,
		SpecBomb,
		SpecElectro
	}
}
