/*
 * Names three button animation states, None, Open and Close, valued 0 to 2 in order.
 */
namespace Assets.Game.UI.Animations.Enums
{
	public enum ButtonAnimationState
	{
		None,
		Open,
		Close
	}
}
