/*
 * Computes harvest size, growth duration and outcome chances for potato slots, and saves each
 * slot's state and last update time. Base values come from the slot group's entry in
 * PotatoSlotGroupsContainer. Purchased upgrades from UpgradeItemsContainer then raise the harvest,
 * shorten the duration and lower the infection and rot chances. Slot data is stored through
 * DataHelper under keys built from a prefix and the slot's string form, so a save and a later read
 * for the same slot meet on the same key.
 */
using UnityEngine;
using Branovia.PotatoBaron.Game.Potato;
using Branovia.PotatoBaron.Game.Shop;
using Branovia.PotatoBaron.Game.Upgrades;
using System.Linq;
using static Branovia.PotatoBaron.Library.Common.Context;
using Branovia.PotatoBaron.Game.Tasks;
using System.Collections.Generic;

namespace Branovia.PotatoBaron.Game
{
    public static class PotatoGrowUtils
    {

        private const string StatePrefPrefix = "PotatoGrowUtils_state_";
        private const string TimePrefPrefix = "PotatoGrowUtils_time_";

        public static long GetHarvestCount(PotatoSlot slot)
        {
            // Example: a base of 10 plus a purchased bonus of 3 gives 13; with the premium
            // purchase this becomes 13 × 1.5 = 19.5, and the long cast truncates it to 19.
            long slotHarvestCount = PotatoSlotGroupsContainer.Get(slot).SlotHarvestCount + GetHarvestBonus(PotatoSlotGroupsContainer.Get(slot).Group);
            if (PremPurchaseUtils.IsPurchased(PremPurchase.Prem))
            {
                slotHarvestCount = (long)(slotHarvestCount * 1.5f);
            }
            return slotHarvestCount;
        }

        /// <summary>
        /// Same sum as GetHarvestCount but for a whole group, and without the premium multiplier.
        /// </summary>
        public static long GetSlotHarvestCount(PotatoSlotGroup slotGroup)
        {
            return PotatoSlotGroupsContainer.Get(slotGroup).SlotHarvestCount + GetHarvestBonus(slotGroup);
        }

        public static long GetHarvestBonus(PotatoSlotGroup slotGroup)
        {
            long harvestBonus = 0;
            // Only upgrades with a positive bonus that have been purchased add to the total; with
            // none, the result is 0.
            foreach (var unit in UpgradeItemsContainer.Get(slotGroup))
            {
                if (unit.HarvestBonus > 0 && ShopUtils.IsPurchased(unit.Purchase))
                {
                    harvestBonus += unit.HarvestBonus;
                }
            }
            return harvestBonus;
        }

        /// <summary>
        /// The state is stored as a long through its int value. The key is the prefix constant plus
        /// the slot's string form, so each slot gets its own key.
        /// </summary>
        public static void SaveSeparateSlotInfo(PotatoSlot slot, PotatoState state, long updateTime)
        {
            DataHelper.SetLong(StatePrefPrefix + slot, (int) state);
            DataHelper.SetLong(TimePrefPrefix + slot, updateTime);
        }

        /// <summary>
        /// Writes the same two keys as SaveSeparateSlotInfo, so a slot's stored data is the same
        /// whichever of the two is called.
        /// </summary>
        public static void SaveFieldSlotInfo(PotatoSlot slot, PotatoState state, long updateTime)
        {
            DataHelper.SetLong(StatePrefPrefix + slot, (int) state);
            DataHelper.SetLong(TimePrefPrefix + slot, updateTime);
        }

        public static PotatoState GetSlotState(PotatoSlot slot)
        {
            // The stored long is cast straight back to the enum; a slot never saved reads back as
            // whatever DataHelper returns for a missing key.
            return (PotatoState) DataHelper.GetLong(StatePrefPrefix + slot);
        }

        public static long GetSeparateSlotUpdateTime(PotatoSlot slot)
        {
            return DataHelper.GetLong(TimePrefPrefix + slot);
        }

        /// <summary>
        /// Reads the same key as GetSeparateSlotUpdateTime.
        /// </summary>
        public static long GetFieldSlotUpdateTime(PotatoSlot slot)
        {
            return DataHelper.GetLong(TimePrefPrefix + slot);
        }

        public static float GetInfectionProbability(PotatoSlotGroup slotGroup)
        {
            // Before the final task is completed, infection cannot happen at all.
            if (!TaskUtils.IsTaskCompleted(Task.Task_24_Final))
            {
                return 0;
            }
            // Example: purchased upgrades with reductions 0.05 and 0.1 give 0.25 − 0.15 = 0.1.
            return 0.25f - UpgradeItemsContainer.Get(slotGroup).Where((unit) => ShopUtils.IsPurchased(unit.Purchase)).Sum((unit) => unit.InfectionChanceReduction);
        }

        public static float GetRotProbability(PotatoSlotGroup slotGroup)
        {
            if (!TaskUtils.IsTaskCompleted(Task.Task_24_Final))
            {
                return 0;
            }
            // Same rule as infection: 0.25 minus the rot reductions of all purchased upgrades in
            // the group.
            return 0.25f - UpgradeItemsContainer.Get(slotGroup).Where((unit) => ShopUtils.IsPurchased(unit.Purchase)).Sum((unit) => unit.RotChanceReduction);
        }

        /// <summary>
        /// Only HomeManual can yield a vegetable, with a chance of 0.001 after the vegetable task is
        /// complete.
        /// </summary>
        public static float GetVegetableProbability(PotatoSlotGroup slotGroup)
        {
            if (!TaskUtils.IsTaskCompleted(Task.Task_03_01_VegetableCollectCompleted))
            {
                return 0;
            }
            return slotGroup == PotatoSlotGroup.HomeManual ? 0.001f : 0;
        }

        /// <summary>
        /// Splits the chance left after infection and rot evenly across the normal outcomes in the
        /// list.
        /// </summary>
        public static float GetOkProbability(List<PotatoStateItem> stateUnits, float infectionProbability, float rotProbability)
        {
            stateUnits = new List<PotatoStateItem>(stateUnits);
            float usedProbability = 0;
            // The filter adds to usedProbability for each infected or rotten item as it runs.
            // Count enumerates the sequence exactly once, so each such item is counted once.
            int normalUnitsCount = stateUnits.Where((unit) =>
            {
                if (unit.StateType == PotatoStateType.Infected)
                {
                    usedProbability += infectionProbability;
                    return false;
                }
                if (unit.StateType == PotatoStateType.Rotten)
                {
                    usedProbability += rotProbability;
                    return false;
                }
                return true;
            }).Count();
            // Example: four items with one infected and one rotten, both at 0.25, give (1 − 0.5) /
            // 2 = 0.25 each. With no normal items, the float division yields infinity or NaN
            // rather than throwing.
            return (1 - usedProbability) / normalUnitsCount;
        }

        public static long GetSlotDuration(PotatoSlot slot)
        {
            // The slot overload resolves the slot's group entry and applies that group's
            // reduction. Example: a 600 base with 120 of purchased reductions gives 480.
            return PotatoSlotGroupsContainer.Get(slot).Duration - GetDurationReduction(PotatoSlotGroupsContainer.Get(slot).Group);
        }

        public static long GetSlotDuration(PotatoSlotGroup slotGroup)
        {
            return PotatoSlotGroupsContainer.Get(slotGroup).Duration - GetDurationReduction(slotGroup);
        }

        public static long GetDurationReduction(PotatoSlotGroup slotGroup)
        {
            long durationReduce = 0;
            foreach (var unit in UpgradeItemsContainer.Get(slotGroup))
            {
                // As with the harvest bonus, only purchased upgrades with a positive reduction
                // count.
                if (unit.DurationReduction > 0 && ShopUtils.IsPurchased(unit.Purchase))
                {
                    durationReduce += unit.DurationReduction;
                }
            }
            return durationReduce;
        }
    }
}
