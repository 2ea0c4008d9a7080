/*
 * Defines the watch-video quest. It gives no points and a Simple potion, completes once executed,
 * and becomes available again eight hours after the previous completion.
 */
using System;
using Assets.Game.Enums;
using Assets.Game.Quests.Base;
using Assets.Game.Quests.Base.Enums;
using Assets.Game.Tools;

namespace Assets.Game.Quests
{
    public class ShowVideoQuest : QuestBase
    {

        public override SpecState GetPotionType()
        {
            return SpecState.Simple;
        }

        public override int CalcPoints()
        {
            return 0;
        }

        public override QuestType GetQuestType()
        {
            return QuestType.ShowVideo;
        }

        public override DateTime GetNextQuestTime()
        {
            // Due eight hours after the last completion.
            return PrevCompletedDate.AddHours(8);
        }

        public override bool IsCompleted()
        {
            return IsExecuted;
        }

        public override bool IsExecutable()
        {
            return true;
        }

        public override string GetExecuteText()
        {
            return TranslateHelper.GetTextValue("Quest_WatchVideoReward");
        }

        public override string GetText()
        {
            return TranslateHelper.GetTextValue("Quest_ShowVideoText");
        }

        public override string GetTitle()
        {
            return TranslateHelper.GetTextValue("Quest_ShowVideo");
        }


        /// <summary>
        /// Only starts the video. Completion is recorded when QuestsState.OnVideoShowed calls
        /// OnExecuted on this quest.
        /// </summary>
        public override void Execute()
        {
            AdHelper.ShowChartboostVideo();
        }

    }
}
