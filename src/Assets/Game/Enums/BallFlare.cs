/*
 * Flag bits for flare sides; corners combine two bits, e.g. LeftBottom = 1 | 8 = 9.
 */
using System;
// ReSharper disable InconsistentNaming
namespace Assets.Game.Enums
{
	[Flags]
	public enum BallFlare
	{
		None = 0,
		Left = 1,
		Right = 2,
		Top = 4,
		Bottom = 8,
		LeftBottom = Left | Bottom,
		RightBottom = Right | Bottom,
		LeftTop = Left | Top,
		RightTop = Right | Top
	}
}
