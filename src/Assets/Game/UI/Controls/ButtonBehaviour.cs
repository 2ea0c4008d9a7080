using Assets.Game.Enums;
using Assets.Game.Helpers;
using Assets.Game.UI.Frames.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    /// <summary>
    /// Класс-наследник, который перехватывает нажатие на кнопку
    /// </summary>
	public class ButtonBehaviour : MonoBehaviour
	{
		#region Props
		private FrameBase _frame;

		[System.NonSerialized]
		public string Name;
		#endregion

		#region Methods

		private void Start ()
		{
		    _frame = gameObject.GetComponentInParent<FrameBase>();
			// Without a parent FrameBase, or without a Button, no listener is attached and the
			// click does nothing.
			if (_frame == null) {
				Debug.Log (gameObject.name + " frame not found");
				return;
			}
			var btn = gameObject.GetComponent<Button>();
			if (btn == null) {
				Debug.Log (gameObject.name + " button not found");
				return;
			}
			Name = gameObject.name;
			// Replaces any listeners set in the Inspector, so every click plays the tick sound and
			// then goes to the parent frame.
			btn.onClick.RemoveAllListeners ();
			btn.onClick.AddListener (OnButtonClick);
		}

		private void OnButtonClick ()
		{
            // Все кнопки отправляют свою callback-функцию в общую функцию OnButtonClick,
            // которая заведует проигрыванием звука.
            AudioHelper.PlaySound(SoundType.MechTick);

            // Все кнопки на всех фреймах отправляют свои callback-функции в OnButtonClick каждого фрейма на фрейме.
            // Идем выполнять свои действия...
            _frame.OnButtonClick(this);
		}
		#endregion
	}
}
