using System;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;
using Assets.Game.Serialization;
using PlayGames;

namespace Assets.Helpers
{
    /// <summary>
    /// Google Play Games: the leaderboard and the saved games in the cloud, signing in first when
    /// needed. A cloud save holds the progress of CloudInfo.
    /// </summary>
    public static class GooglePlayServicesHelper
    {
        public static void ShowLeaderboards(LeaderBoardType type)
        {
            SignIn();
            PlayGamesService.ShowLeaderboard(type.ToString());
        }

        /// <summary>
        /// Opens the saved games picker; the player's pick arrives later in OnSavedGamePicked.
        /// </summary>
        public static void ShowSavedGames()
        {
            SignIn();
            SavedGames.ShowPicker(OnSavedGamePicked);
        }

        private static void SignIn()
        {
            if (!PlayGamesService.IsSignedIn)
            {
                PlayGamesService.SignIn();
            }
        }

        private static void OnSavedGamePicked(SavedGamePick pick, string name)
        {
            switch (pick)
            {
                case SavedGamePick.NewSave:
                    // Named by the moment it is made, so a new save never replaces an older one.
                    SavedGames.Write(DateTime.Now.ToString("yyyyMMdd_HHmmss_fff"), SerializeHelper.Serialize(CloudInfo.CreateCloudInfo()));
                    break;
                case SavedGamePick.OpenSave:
                    CloudInfo.ApplyCloudInfo(SerializeHelper.DeSerializeOne<CloudInfo>(SavedGames.Read(name)));
                    break;
            }
        }
    }
}
