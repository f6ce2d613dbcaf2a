// Stand-in for the engine's social platform interfaces.
namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Declares only a few of the members that Unity's ILocalUser and ISocialPlatform have.
    /// </summary>
    public interface ILocalUser
    {
        bool authenticated { get; }
        string id { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}
