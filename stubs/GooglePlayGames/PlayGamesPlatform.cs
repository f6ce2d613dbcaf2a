// Stand-in for Google Play Games: signs in as the machine's user, keeps the reports and prints them.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        public readonly Dictionary<string, double> Progress = new Dictionary<string, double>();
        readonly User user = new User();

        public ILocalUser localUser => user;

        public static void Activate()
        {
            Social.Active = Instance;
        }

        public void Authenticate(ILocalUser unused, Action<bool> callback)
        {
            // In this stub sign-in always succeeds at once, under the OS account name; Google Play
            // Games signs in through its service and can fail.
            user.id = user.userName = Environment.UserName;
            user.authenticated = true;
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores[board] = score;
            callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Progress[achievementID] = progress;
            callback(true);
        }

        /// <summary>
        /// Prints to the console here instead of opening the Google Play achievements screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
            Console.WriteLine("Achievements of " + user.userName);
            foreach (var p in Progress)
            {
                Console.WriteLine("  " + p.Key + ": " + p.Value);
            }
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("Leaderboard of " + user.userName);
            foreach (var s in Scores)
            {
                Console.WriteLine("  " + s.Key + ": " + s.Value);
            }
        }

        class User : ILocalUser
        {
            public bool authenticated { get; set; }
            public string id { get; set; }
            public string userName { get; set; }

            public void Authenticate(Action<bool> callback) => Instance.Authenticate(this, callback);
        }
    }
}
