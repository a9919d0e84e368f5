// Stand-in for Google Play Games (GooglePlayGames): achievement steps are kept in memory in
// PlayGamesPlatform.AchievementSteps; the player counts as signed in when CloudOnce says so.
using System;
using System.Collections.Generic;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        /// <summary>Steps added per achievement.</summary>
        public static readonly Dictionary<string, int> AchievementSteps = new Dictionary<string, int>();

        public void IncrementAchievement(string _achievementId, int _steps, Action<bool> _callback)
        {
            bool _signedIn = CloudOnce.Cloud.IsSignedIn;
            if (_signedIn)
                AchievementSteps[_achievementId] = AchievementSteps.GetValueOrDefault(_achievementId) + _steps;
            _callback?.Invoke(_signedIn);
        }
    }
}
