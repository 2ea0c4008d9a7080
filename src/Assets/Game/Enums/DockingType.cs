// ReSharper disable InconsistentNaming
namespace Assets.Game.Enums
{
	public enum DockingType
	{
		/// <summary>
		/// None is 0, so an unset DockingType field reads as None.
		/// </summary>
		None,
		Left,
		Right,
		Scretch,
		ScretchWidth,
	}
}
