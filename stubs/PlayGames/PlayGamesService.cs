// Stands in for Google Play Games sign-in and leaderboard UI (the plug-in the game's
// GooglePlayServicesHelper calls). There is no account and no network: signing in always succeeds
// and both print what they are asked, one line each starting with "Play Games: ".
// Saved games are in SavedGames.cs.
using System;

namespace PlayGames
{
    public static class PlayGamesService
    {
        public static bool IsSignedIn { get; private set; }

        public static void SignIn()
        {
            IsSignedIn = true;
            Console.WriteLine("Play Games: signed in");
        }

        public static void ShowLeaderboard(string leaderboardId)
        {
            Console.WriteLine("Play Games: leaderboard " + leaderboardId);
        }
    }
}
