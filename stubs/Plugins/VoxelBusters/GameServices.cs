/*
 * Stand-in for the VoxelBusters game services: a local player whose sign-in and sign-out always
 * succeed, score and achievement reports kept in memory (the best score per leaderboard, the
 * highest progress per achievement), and screens that print what they would show to the console
 * and close with no error.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VoxelBusters.NativePlugins
{
    public enum eLeaderboardTimeScope
    {
        TODAY,
        WEEK,
        ALL_TIME
    }

    public class LocalUser
    {
        public bool IsAuthenticated { get; private set; }

        public void Authenticate(Action<bool, string> onCompletion)
        {
            IsAuthenticated = true;
            onCompletion(true, null);
        }

        public void SignOut(Action<bool, string> onCompletion)
        {
            IsAuthenticated = false;
            onCompletion(true, null);
        }
    }

    public class GameServices
    {
        private readonly Dictionary<string, long> _bestScores = new Dictionary<string, long>();
        private readonly Dictionary<string, double> _progress = new Dictionary<string, double>();

        public LocalUser LocalUser { get; } = new LocalUser();

        public bool IsAvailable()
        {
            return true;
        }

        /// <summary>
        /// No achievement has steps configured here, so each one completes in a single step.
        /// </summary>
        public int GetNoOfStepsForCompletingAchievement(string globalID)
        {
            return 1;
        }

        public void ReportScoreWithGlobalID(string globalID, long score, Action<bool, string> onCompletion)
        {
            if (!_bestScores.TryGetValue(globalID, out var best) || score > best)
            {
                _bestScores[globalID] = score;
            }
            onCompletion(true, null);
        }

        public void ReportProgressWithGlobalID(string globalID, double percentComplete, Action<bool, string> onCompletion)
        {
            if (!_progress.TryGetValue(globalID, out var progress) || percentComplete > progress)
            {
                _progress[globalID] = percentComplete;
            }
            onCompletion(true, null);
        }

        public void ShowAchievementsUI(Action<string> onCompletion)
        {
            Console.Out.WriteLine("[achievements] " + (_progress.Count == 0 ? "none reported"
                : string.Join(", ", _progress.Select(p => p.Key + ": " + p.Value + "%"))));
            onCompletion(null);
        }

        public void ShowLeaderboardUIWithGlobalID(string globalID, eLeaderboardTimeScope timeScope, Action<string> onCompletion)
        {
            Console.Out.WriteLine("[leaderboard " + globalID + "] " + (_bestScores.TryGetValue(globalID, out var best)
                ? "best score: " + best : "no score reported"));
            onCompletion(null);
        }
    }
}
