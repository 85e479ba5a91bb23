/*
 * Stores each achievement's completion as a long under a fixed prefix plus the enum name, where
 * any value above zero means completed; Achievement.None always counts as completed without a
 * stored value.
 */
using static Branovia.PotatoBaron.Library.Common.Context;

namespace Branovia.PotatoBaron.Game.Tasks.Achievements
{
    public static class AchievementUtils
    {
        private const string AchievementCompletePrefPrefix = "AchievementUtils_completed_";
        
        public static bool IsCompleted(Achievement achievement)
        {
            return achievement == Achievement.None || 
                   DataHelper.GetLong(AchievementCompletePrefPrefix + achievement) > 0;
        }

        public static void SetCompleted(Achievement achievement, bool completed)
        {
            DataHelper.SetLong(AchievementCompletePrefPrefix + achievement, completed ? 1 : 0);
        }
    }
}
