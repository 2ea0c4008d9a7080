/*
 * Declares a per-tick update contract whose single method receives the current time as a DateTime.
 */
using System;

namespace Assets.Game.Machines.Base
{
	public interface IMachine
	{
		void OnUpdate(DateTime now);
	}
}
