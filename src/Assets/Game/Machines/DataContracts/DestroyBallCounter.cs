/*
 * Adds up destroyed balls per type id in eight slots; ApplyToQuest passes the totals to quest
 * state, then clears them.
 */
namespace Assets.Game.Machines.DataContracts
{
using Assets.Game.Quests;
public class DestroyBallCounter
{
    public int[] Counts = new int[8];

    public void ApplyToQuest()
    {
        QuestPrefs.GetQuestsState().OnBallsDestroyed(this);
        for (int i = 0; i < this.Counts.Length; i++)
        {
            this.Counts[i] = 0;
        }
    }

    public void OnBallsDestroyed(int ballTypeId, int ballsCount)
    {
        // Type ids of 8 and above are silently dropped.
        if (ballTypeId >= this.Counts.Length)
        {
            return;
        }

        this.Counts[ballTypeId] += ballsCount;
    }
}
}
