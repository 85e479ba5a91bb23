/*
 * Keeps the player's fertiliser stock as one saved long. AddCount applies a change through
 * AppendLong and returns what AppendLong returns.
 */
using Branovia.PotatoBaron.Library.Common;

namespace Branovia.PotatoBaron.Game.Effects
{
    public static class FertiliserUtils
    {
        private const string FertiliserCountPref = "FertiliserUtils_count";

        public static long GetCount()
        {
            return Context.DataHelper.GetLong(FertiliserCountPref);
        }

        public static long AddCount(long count)
        {
            return Context.DataHelper.AppendLong(FertiliserCountPref, count);
        }
    }
}
