/*
 * A quest to use bombs, rewarded with one bomb pack and available again three days after
 * completion.
 */
namespace Assets.Game.Quests
{
using Assets.Game.Enums;
using Assets.Game.Quests.Base;
using Assets.Game.Quests.Base.Enums;
using Assets.Game.Tools;
using System;
public class BombUsedQuest : QuestBase
{
    private int BombsCount = 1;

    public override SpecState GetPotionType()
    {
        return SpecState.Simple;
    }

    public override int CalcPoints()
    {
        return 800;
    }

    public override DateTime GetNextQuestTime()
    {
        // 72 / 24 = 3 days after the last completion.
        return this.PrevCompletedDate.AddDays(ThreeDayHours / 24d);
    }

    public override QuestType GetQuestType()
    {
        return QuestType.BombsUsed;
    }

    public override string GetText()
    {
        return TranslateHelper.GetTextValue("Quest_UsedBombs") + ": " + this.GetObjectives();
    }

    public override string GetTitle()
    {
        return TranslateHelper.GetTextValue("Menu_BombsAndMines");
    }

    public override bool IsCompleted()
    {
        return this.FromObjectives >= this.ToObjectives;
    }

    public override bool IsExecutable()
    {
        // Never executable, so Execute is not used for this quest.
        return false;
    }

    public override void OnCreate()
    {
        this.FromObjectives = 0;
        // The target cycles with Index: 0 gives 1, 1 gives 3, 2 gives 2, then 1 again.
        this.ToObjectives = this.Index * 2 % 3 + this.BombsCount;
    }
}
}
