/*
 * Callback contract whose single method OnEnd takes a Unity MonoBehaviour as its source.
 */
using UnityEngine;

namespace Assets.Game.UI.Animations.Base
{
	public interface ICallBack
	{
		void OnEnd(MonoBehaviour source);
	}
}
