/*
 * Checks the quest, quest-level and daily-gift rules in two ways. Some tests drive the player
 * process over a prepared prefs file and read its printed screens, and the prefs file, afterwards.
 * The others point ObscuredPrefs.FilePath at a new temp file and call QuestPrefs, QuestsState and
 * GamePrefs directly. Each test has its own prefs file, so no saved progress carries over from one
 * test to another.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Game.Quests;
using Assets.Game.Quests.Base.Enums;
using Assets.Game.Tools;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

namespace Tests
{
    public class QuestTests
    {
        [Fact]
        public void BombUsedInAWonLevelShowsOnItsQuestAndCompletingItGivesABombPack()
        {
            var prefs = PlayerProcess.NewPrefs();
            // The prefs file holds one "type key value" per line, the same form the player writes
            // back, as "int FireBombCount 4" shows.
            File.WriteAllText(prefs, "bool IsFirstTutor false\n");

            // One fire bomb is fired at (240, 300), the test button ends the level, and the quest
            // screen is shown. The first quest is completed, then Back and Replay show the bonus
            // counts again.
            var output = PlayerProcess.Run("wait 4; click PlayButton; wait 1; click FireButton; wait 0.5; aim 240 300; wait 0.3; release; wait 3; "
                + "click TestEndGameButton; wait 5; click QuestButton; wait 1; show; click CompleteButton; wait 0.5; "
                + "click BackButton; wait 0.5; click ReplayButton; wait 1; show", prefs);

            Assert.Contains("text Quests/QuestItem(Clone)[0]/QuestText: Use bombs: <color=#DB8D00>1</color> - 1", output);
            // Completed first; a fire bomb used, then a pack of one of each.
            Assert.Contains("buttons: Quests/QuestItem(Clone)[0]/CompleteButton, Quests/QuestItem(Clone)[1]/ExecuteButton,", output);
            // Both counts start at 3: fire is 3 − 1 + 1 = 3 and electro is 3 + 1 = 4.
            Assert.Contains("text Bonuses/FireButton/Count: 3", output);
            Assert.Contains("text Bonuses/ElectroButton/Count: 4", output);
        }

        [Fact]
        public void DueGiftOpensOnTheMenuAndATapGrantsIt()
        {
            var prefs = PlayerProcess.NewPrefs();
            // GiftTime is in DateTime ticks. Twenty-five hours ago makes the gift due at start,
            // and 2 hearts leave room to see the gift's hearts added.
            File.WriteAllText(prefs, "long GiftTime " + DateTime.Now.AddHours(-25).Ticks + "\nint GiftDay 1\nint CurrentHearts 2\n");

            var output = PlayerProcess.Run("wait 4; show; tap 240 400; wait 0.5; show; click QuestButton; wait 3; show", prefs);

            // Day 1: the hearts, a fire bomb and 200 quest points.
            Assert.Contains("frames: SplashFrame, TakeGiftFrame", output);
            Assert.Contains("text GiftText: <sprite=0>3   <sprite=3>1  <sprite=2>200", output);
            // After the tap, the gift timer restarts just under 24 hours and the hearts read 2 + 3
            // = 5.
            Assert.Matches(@"frames: SplashFrame\r?\n(.*\r?\n)*?  text GiftButton/TimeText: 23:59:\d\d\r?\n(.*\r?\n)*?  text HeartsText: 5", output);
            Assert.Contains("text QuestScore/QuestPointText: <color=#DB8D00>200</color>/1000", output);
            // The gift's fire bomb is saved straight away: 3 + 1 = 4.
            Assert.Contains("int FireBombCount 4", File.ReadAllText(prefs));
        }

        [Fact]
        public void QuestLevelsFollowThePoints()
        {
            // Level 0 needs 1000 points and level 1 needs 1200. A total's level is the number of
            // levels whose running sum it reaches: 999 is level 0, 1000 to 2199 is level 1, and
            // 1000 + 1200 = 2200 is level 2.
            Assert.Equal(1000, QuestPrefs.GetQuestLevelPoints(0));
            Assert.Equal(1200, QuestPrefs.GetQuestLevelPoints(1));
            Assert.Equal(2200, QuestPrefs.GetQuestLevelAllPoints(1));
            Assert.Equal(0, QuestPrefs.GetQuestLevel(999));
            Assert.Equal(1, QuestPrefs.GetQuestLevel(1000));
            Assert.Equal(1, QuestPrefs.GetQuestLevel(2199));
            Assert.Equal(2, QuestPrefs.GetQuestLevel(2200));
        }

        [Fact]
        public void GetQuestsPutsCompletedOnesFirstAndLeavesOutInactiveOnes()
        {
            // A new path gives this test empty prefs, so quest state starts from defaults.
            ObscuredPrefs.FilePath = PlayerProcess.NewPrefs();
            var state = QuestsState.Load();

            state.BombUsedQuest.SetFromObjectives(1);
            state.ShowVideoQuest.OnExecuted();
            state.ComboQuest.Complete();

            // ShowVideo and BombsUsed come first, and Combo, just completed, is missing from the
            // list.
            Assert.Equal(new[] { QuestType.ShowVideo, QuestType.BombsUsed, QuestType.RateUs, QuestType.QuestOfTheDay, QuestType.DestroyMines },
                state.GetQuests().Select(q => q.GetQuestType()));
        }

        [Fact]
        public void QuestsComeBackAfterTheirCooldownAndRateUsOnlyTwice()
        {
            ObscuredPrefs.FilePath = PlayerProcess.NewPrefs();
            var levels = GamePrefs.GetLevels();
            // A played level short of three stars, for the three-star quest.
            levels[0] = 2;
            GamePrefs.SetLevels(levels);
            var state = QuestsState.Load();
            // Cooldown hours, in the order GetQuestsArray returns the quests. One minute short of
            // each is not creatable, and one minute past it is.
            var hours = new[] { 72, 8, 8, 8, 24, 72, 4 };
            var quests = state.GetQuestsArray();

            for (int i = 0; i < quests.Count; i++)
            {
                quests[i].PrevCompletedDate = DateTime.Now.AddHours(-hours[i]).AddMinutes(1);
                Assert.False(quests[i].IsCreatable(), quests[i].GetQuestType().ToString());
                quests[i].PrevCompletedDate = DateTime.Now.AddHours(-hours[i]).AddMinutes(-1);
                Assert.True(quests[i].IsCreatable(), quests[i].GetQuestType().ToString());
            }

            // Rate us gives an electro ball, then a multi-colour one, and does not come back.
            state.RateUsQuest.Complete();
            // ElectroCount starts at 3, so the first RateUs completion makes it 4. The second
            // completion raises MultyCount in the same way.
            Assert.Equal(3 + 1, GamePrefs.ElectroCount);
            state.RateUsQuest.CreateNew();
            state.RateUsQuest.Complete();
            Assert.Equal(3 + 1, GamePrefs.MultyCount);
            // Even with its cooldown long past, a RateUs completed twice stays not creatable.
            state.RateUsQuest.PrevCompletedDate = DateTime.MinValue;
            Assert.False(state.RateUsQuest.IsCreatable());
        }

        [Fact]
        public void GiftStreakCountsUpToDayTwoAndGoesBackToZeroAfterTwoDays()
        {
            ObscuredPrefs.FilePath = PlayerProcess.NewPrefs();
            ObscuredPrefs.SetLong("GiftTime", DateTime.Now.AddHours(-25).Ticks);
            ObscuredPrefs.SetInt("GiftDay", 1);
            // Twenty-five hours since the last gift, on day 1, makes a gift ready.
            Assert.False(QuestPrefs.IsGiftNotReady());

            // Taking the gift stamps a new GiftTime, so it is not ready again straight away.
            QuestPrefs.OnGiftGet();
            Assert.True(QuestPrefs.IsGiftNotReady());
            QuestPrefs.OnGiftGet();
            Assert.Equal(2, QuestPrefs.GetNextGiftDay());

            // At 47 hours the streak holds at day 2; at 49 hours it falls back to 0.
            ObscuredPrefs.SetLong("GiftTime", DateTime.Now.AddHours(-47).Ticks);
            Assert.Equal(2, QuestPrefs.GetNextGiftDay());
            ObscuredPrefs.SetLong("GiftTime", DateTime.Now.AddHours(-49).Ticks);
            Assert.Equal(0, QuestPrefs.GetNextGiftDay());
        }
    }
}
