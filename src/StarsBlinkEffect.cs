/*
 * Plays the result-stars sequence on a win screen. Show writes the score text, checks the star
 * count against StarsCollection, resets all stars to the disabled sprite and, for a count above
 * zero, starts the DoAnimation coroutine. DoAnimation lights stars one by one with a sound for
 * each and blinks a star when fewer than three were earned. It then refreshes the frame colors and
 * calls RefreshStarText, which sets the final sprites, shows a random praise line for three stars,
 * and refreshes the last quest control if one exists.
 */
using System;
using System.Collections;
using Assets.Game.Enums;
using Assets.Game.Helpers;
using Assets.Game.Quests.Controls;
using Assets.Game.Tools;
using Assets.Game.UI;
using Assets.Game.UI.Frames;
using UnityEngine;
using Assets.Game.UI.Animations.Base;
using TMPro;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Assets.Game.Contracts.Animations {
public class StarsBlinkEffect : MonoBehaviour
{
	#region Паременты
	[Tooltip ("Спрайт для зажженой звездочки")]
	public Sprite EnabledStarSprite;

	[Tooltip ("Список для выключенной звездочки")]
	public Sprite DisabledStarSprite;

	[Tooltip ("Список звездочек")]
	public Image [] StarsCollection;

	public TextMeshProUGUI StarText;

    public TextMeshProUGUI ScoreText;
    public WinFrame RefreshColorsFrame;

	/// <summary>
	/// Сколько звезд (результат).
	/// </summary>
	[Tooltip ("Сколько звезд (результат)")]
	private int _result = 2;

	/// <summary>
	/// Время зажигания звездочки
	/// </summary>
	[Tooltip ("Время зажигания звездочки")]
	public float EnableTimeInterval = 0.55f;

	/// <summary>
	/// Время мерцания звездочки
	/// </summary>
	[Tooltip ("Время мерцания звездочки")]
	public float DisableTimeInterval = 0.5f;

	/// <summary>
	/// Частота мерцания звездочки (раз за время мерцания)
	/// </summary>
	[Tooltip ("Частота мерцания звездочки (раз за время мерцания)")]
	public float DisableFrequency = 6;

	/// <summary>
	/// Процент активности мерцания
	/// </summary>
	[Tooltip ("Процент активности мерцания")]
	public float DisableFrequencyPercent = 0.4f;

	#endregion

	#region Анимация

	/// <summary>
	/// Общая функция анимации зажигания звезд и мерцания последней
	/// </summary>
	/// <returns>The animation.</returns>
	public IEnumerator DoAnimation ()
	{
		yield return new WaitForSeconds (EnableTimeInterval);
		// Stars light from the first, each followed by its sound (only the first three have one)
		// and a pause. The loop goes one past the result when there is room: 2 stars of 3 lights
		// indexes 0, 1 and 2, and star 2 is then blinked and switched off.
		for (int i = 0; i < Mathf.Min (StarsCollection.Length, _result + 1); i++) {
			StarsCollection [i].sprite = EnabledStarSprite;
			switch (i) {
			case 0:
				AudioHelper.PlaySound (SoundType.Star_0);
				break;
			case 1:
				AudioHelper.PlaySound (SoundType.Star_1);
				break;
			case 2:
				AudioHelper.PlaySound (SoundType.Star_2);
				break;
			}
			yield return new WaitForSeconds (EnableTimeInterval);
		}
			
		// With the defaults, delta = 0.5 / 6 * 0.4 ≈ 0.033 s lit and tetha = 0.0833 * 0.6 = 0.05 s
		// dark. Each cycle lasts DisableTimeInterval / DisableFrequency, so the loop runs about
		// DisableFrequency cycles, with DisableFrequencyPercent as the lit share of each.
		var delta = DisableTimeInterval / DisableFrequency * DisableFrequencyPercent;
		var tetha = delta / DisableFrequencyPercent * (1 - DisableFrequencyPercent);

		var timer = 0f;
		// The blinked star is the one after the earned ones, or the last star when all are earned;
		// with 3 of 3 it is index 2, and the blink loop is skipped.
		var index = (_result == StarsCollection.Length ? _result - 1 : _result);
		if (_result < 3) {
			AudioHelper.PlaySound (SoundType.Loss);
			while (timer < DisableTimeInterval) {
				yield return new WaitForSeconds (delta);
				StarsCollection [index].sprite = DisabledStarSprite;
				yield return new WaitForSeconds (tetha);
				StarsCollection [index].sprite = EnabledStarSprite;

				timer += delta + tetha;
			}
		}
		yield return new WaitForSeconds (delta);
		if (_result == 3) {
			AudioHelper.PlaySound (SoundType.LevelComplete);
		}
		// Frame colors and star text refresh only after the sequence. RefreshStarText resets stars
		// 0 to 2 to the earned pattern, so StarsCollection needs at least three entries.
		RefreshColorsFrame.RefreshColors ();
		RefreshStarText ();

		// Finally the blinked star settles: dark when there are more stars than earned, lit when
		// all were earned.
		StarsCollection [index].sprite = (StarsCollection.Length) > _result ? DisabledStarSprite : EnabledStarSprite;
	}

	#endregion

	#region Вспомагательные методы и функции
	/// <summary>
	/// Обновление звездочек
	/// </summary>
	public void RefreshStarText ()
	{
		for (int i = 0; i < 3; i++) {
			StarsCollection [i].sprite = (i < _result ? EnabledStarSprite : DisabledStarSprite);
		}

		// Star text appears only for three stars; otherwise it stays as Show left it, disabled and
		// empty.
		if (_result == 3) {
			StarText.enabled = true;
			StarText.text = GetStarText ();
		}
		if (QuestControl.LastQuestControl != null) {
			QuestControl.LastQuestControl.RefreshQuests ();
		}
	}

    private string GetStarText()
    {
        WinType winType;
        if (_result < 2)
            winType = WinType.C_GIVE_MORE;
        else if (_result == 2)
            winType = Random.Range(0, 2) == 0 ? WinType.C_DOING_GREAT : WinType.C_NOT_BAD;
        else //3
        {
            // Three stars pick a WinType from a random integer 3 to 10, since the integer
            // Random.Range excludes 11, and translate its name.
            winType = (WinType)Random.Range(3, 11);
        }

        return TranslateHelper.GetTextValue(winType.ToString());
    }
#endregion

	#region Метод по заполнению данных
	/// <summary>
	/// главный метод отображения звезд
	/// </summary>
	/// <param name="stars">Stars.</param>
    /// <param name="score">Score.</param>
    /// <param name="maxScore">Max score.</param>
    public void Show (int stars, int score, int maxScore)
	{
        // Once the score reaches maxScore it is shown alone in the highlight colour tag; otherwise
        // it is shown as score/maxScore.
        if(score >= maxScore)
            ScoreText.text = string.Format("<color=#DB8D00>{0}</color>", score);
        else
            ScoreText.text = string.Format("<color=#DB8D00>{0}</color>/{1}", score, maxScore);
		
		StarText.enabled = false;
		StarText.text = string.Empty;
		_result = stars;
		// These checks run after the score text is set, so a star count above
		// StarsCollection.Length or below zero throws with the score already updated.
		if (_result > StarsCollection.Length)
			throw new InvalidOperationException ("StarsEffectController: result value greater then stars collection length");
		if (_result < 0)
			throw new InvalidOperationException ("StarsEffectController: result less then zero!");
		for (int i = 0; i < StarsCollection.Length; i++) {
			StarsCollection [i].sprite = DisabledStarSprite;
		}
		// Zero stars leaves every star disabled, with no animation, sound, color refresh or star
		// text.
		if (_result > 0)
			StartCoroutine (DoAnimation ());
	}
	#endregion
}
}
