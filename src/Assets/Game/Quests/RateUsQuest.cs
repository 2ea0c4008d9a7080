/*
 * Defines the rate-the-game quest. It gives a fixed 400 points and a potion chosen by Index, and
 * completes once executed. A new instance becomes due three days after the previous completion.
 * Execute opens the store page and then reports back through QuestsState.OnRateUs.
 */
using System;
using Assets.Game.Enums;
using Assets.Game.Quests.Base;
using Assets.Game.Quests.Base.Enums;
using Assets.Game.Tools;
using UnityEngine;

namespace Assets.Game.Quests
{
    public class RateUsQuest : QuestBase
    {
        public override SpecState GetPotionType()
        {
            // Index 0 rewards Electro; any other index rewards Multy.
            return Index == 0? SpecState.Electro : SpecState.Multy;
        }

        public override int CalcPoints()
        {
            return 400;
        }

        public override QuestType GetQuestType()
        {
            return QuestType.RateUs;
        }

        public override bool IsCompleted()
        {
            return IsExecuted;
        }

        public override bool IsExecutable()
        {
            return true;
        }

        public override bool IsCreatable()
        {
            // An Index above 1 blocks creation, so the quest can be created only at Index 1 or
            // lower; otherwise the base rules decide.
            if (Index > 1)
                return false;
            return base.IsCreatable();
        }

        /// <summary>
        /// A new rate-us quest is due three days after the last completion.
        /// </summary>
        public override DateTime GetNextQuestTime()
        {
            return PrevCompletedDate.AddDays(3);
        }

        public override string GetExecuteText()
        {
            return TranslateHelper.GetTextValue("Quest_RateUsExecute");
        }

        public override string GetText()
        {
            return TranslateHelper.GetTextValue("Quest_RateUs");
        }

        public override string GetTitle()
        {
            return TranslateHelper.GetTextValue("Stats_RateUS");
        }

        public override void Execute()
        {
            // The store-app link is tried first. If opening it throws, the web store page is tried
            // instead, and a failure there is ignored.
            try
            {
                Application.OpenURL("market://details?id=com.weltelin.neonballs");
            }
            catch
            {
                try
                {
                    Application.OpenURL("https://play.google.com/store/apps/details?id=com.weltelin.neonballs");
                }
                catch { }
            }

            // Runs whether or not a page opened, so the quest counts as executed either way.
            QuestPrefs.GetQuestsState().OnRateUs();
        }
    }
}
