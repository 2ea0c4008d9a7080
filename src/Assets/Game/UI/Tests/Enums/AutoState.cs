/*
 * Names seven automatic-test states, valued 0 to 6 from Begin to EndGame in declaration order.
 */
namespace Assets.Game.UI.Tests.Enums
{
	public enum AutoState
	{
		Begin,
		LaserBeamCheck,
		WaitBegin,
		Wait,
		Force,
		Turn,
		EndGame
	}
}
