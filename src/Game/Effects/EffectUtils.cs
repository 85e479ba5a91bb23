/*
 * Works out each timed effect's state from two saved values per effect type: a constant flag and
 * the UTC tick time of last use. An effect is active for four minutes after use, then in countdown
 * for thirty more, then free. The constant flag overrides all timing. Durations are the same for
 * every type even though callers pass the type.
 */
using System;
using Branovia.PotatoBaron.Library.Common;

namespace Branovia.PotatoBaron.Game.Effects
{
    public static class EffectUtils
    {
        private const long EffectDuration = TimeSpan.TicksPerMinute * 4;
        private const long CountdownDuration = TimeSpan.TicksPerMinute * 30;
        private const string TimePrefPrefix = "EffectUtils_use_time_";
        private const string ConstantPrefPrefix = "EffectUtils_constant_";

        public static long GetEffectDuration(EffectType type)
        {
            return EffectDuration;
        }
        
        public static long GetCountdownDuration(EffectType type)
        {
            return CountdownDuration;
        }
        
        public static bool Constant(EffectType type)
        {
            // Any stored value above zero counts as constant.
            return Context.DataHelper.GetLong($"{ConstantPrefPrefix}{type}") > 0;
        }
        
        public static void SetConstant(EffectType type, bool constant)
        {
            Context.DataHelper.SetLong($"{ConstantPrefPrefix}{type}", constant ? 1 : 0);
        }
        
        public static long GetUseTime(EffectType type)
        {
            return Context.DataHelper.GetLong($"{TimePrefPrefix}{type}");
        }

        public static void SetUseTime(EffectType type, long useTime)
        {
            Context.DataHelper.SetLong($"{TimePrefPrefix}{type}", useTime);
        }
        
        public static EffectState GetState(EffectType type)
        {
            if (Constant(type))
            {
                return EffectState.Constant;
            }

            var useTime = GetUseTime(type);
            var curTime = DateTime.UtcNow.Ticks;
            
            // Example: with use at T, a check at T + 3 min is Active, at T + 20 min is Countdown
            // and at T + 40 min is Free. Both bounds are inclusive.
            if (useTime + GetEffectDuration(type) >= curTime) // less than use time + effect duration
            {
                return EffectState.Active;
            }
            if (useTime + GetEffectDuration(type) + GetCountdownDuration(type) >= curTime) // less than use time + effect duration + countdown duration
            {
                return EffectState.Countdown;
            }

            return EffectState.Free; // greater than use time + effect duration + countdown duration
        }
    }
}
