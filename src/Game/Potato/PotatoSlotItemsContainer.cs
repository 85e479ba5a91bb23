/*
 * Pairs certain potato slots with a shop purchase, so code can ask which purchase a slot belongs
 * to. PotatoSlotItem is an immutable record of one slot and one purchase. The static container
 * builds the slot-to-record table once in its static constructor and answers lookups through Get,
 * which returns null for slots without a record. Several manual slots share a purchase, while each
 * field slot has a purchase of its own.
 */
using System.Collections.Generic;
using Branovia.PotatoBaron.Game.Shop;

namespace Branovia.PotatoBaron.Game.Potato
{
    // Контейнер для хранения объектов в слотах кустов картошки
    public class PotatoSlotItem {
        /// <summary>
        /// Both fields are set only in the constructor, so a record never changes after it is
        /// created.
        /// </summary>
        private readonly PotatoSlot _slot;
        private readonly Purchase _purchase;

        public PotatoSlotItem(PotatoSlot slot, Purchase purchase) {
            _slot = slot;
            _purchase = purchase;
        }

        /// <summary>
        /// Equals the record's key in the container's table, because each entry repeats its key
        /// here.
        /// </summary>
        public PotatoSlot Slot => _slot;

        public Purchase Purchase => _purchase;
    }

    public static class PotatoSlotItemsContainer
    {
        // Список возможных слотов
        private static readonly Dictionary<PotatoSlot, PotatoSlotItem> Units;

        // Множество слотов доступных для обрезки
        private static readonly HashSet<PotatoSlot> PossibleCutSlots;

        static PotatoSlotItemsContainer()
        {
            // Covers nine manual slots and all eleven field slots. The manual ones share three
            // purchases: HomeManual012 and HomeManual043 map to HomeBags1, HomeManual027, 032 and
            // 054 map to HomeCan, and the other four map to HomeWheelbarrow. A duplicate key here
            // would make the static constructor throw.
            Units = new Dictionary<PotatoSlot, PotatoSlotItem> {
                {PotatoSlot.HomeManual012, new PotatoSlotItem(PotatoSlot.HomeManual012, Purchase.HomeBags1)},
                {PotatoSlot.HomeManual043, new PotatoSlotItem(PotatoSlot.HomeManual043, Purchase.HomeBags1)},
                {PotatoSlot.HomeManual027, new PotatoSlotItem(PotatoSlot.HomeManual027, Purchase.HomeCan)},
                {PotatoSlot.HomeManual032, new PotatoSlotItem(PotatoSlot.HomeManual032, Purchase.HomeCan)},
                {PotatoSlot.HomeManual054, new PotatoSlotItem(PotatoSlot.HomeManual054, Purchase.HomeCan)},
                {PotatoSlot.HomeManual014, new PotatoSlotItem(PotatoSlot.HomeManual014, Purchase.HomeWheelbarrow)},
                {PotatoSlot.HomeManual035, new PotatoSlotItem(PotatoSlot.HomeManual035, Purchase.HomeWheelbarrow)},
                {PotatoSlot.HomeManual051, new PotatoSlotItem(PotatoSlot.HomeManual051, Purchase.HomeWheelbarrow)},
                {PotatoSlot.HomeManual023, new PotatoSlotItem(PotatoSlot.HomeManual023, Purchase.HomeWheelbarrow)},

                {PotatoSlot.HomeField01, new PotatoSlotItem(PotatoSlot.HomeField01, Purchase.HomeSeedField1)},
                {PotatoSlot.HomeField02, new PotatoSlotItem(PotatoSlot.HomeField02, Purchase.HomeSeedField2)},
                {PotatoSlot.HomeField03, new PotatoSlotItem(PotatoSlot.HomeField03, Purchase.HomeSeedField3)},

                {PotatoSlot.MarsField, new PotatoSlotItem(PotatoSlot.MarsField, Purchase.MarsSeedPotato)},

                {PotatoSlot.ForestField1, new PotatoSlotItem(PotatoSlot.ForestField1, Purchase.ForestSeedField1)},
                {PotatoSlot.ForestField2, new PotatoSlotItem(PotatoSlot.ForestField2, Purchase.ForestSeedField2)},
                {PotatoSlot.ForestField3, new PotatoSlotItem(PotatoSlot.ForestField3, Purchase.ForestSeedField3)},
                {PotatoSlot.ForestField4, new PotatoSlotItem(PotatoSlot.ForestField4, Purchase.ForestSeedField4)},

                {PotatoSlot.SyberiaField2, new PotatoSlotItem(PotatoSlot.SyberiaField2, Purchase.SyberiaSeedField2)},
                {PotatoSlot.SyberiaField1, new PotatoSlotItem(PotatoSlot.SyberiaField1, Purchase.SyberiaSeedField1)},
                {PotatoSlot.SyberiaField3, new PotatoSlotItem(PotatoSlot.SyberiaField3, Purchase.SyberiaSeedField3)},
            };

            // Only a few manual slots are listed here, and nothing reads this set.
            PossibleCutSlots = new HashSet<PotatoSlot>
            {
                PotatoSlot.HomeManual011,
                PotatoSlot.HomeManual012,
                PotatoSlot.HomeManual021,
                PotatoSlot.HomeManual031,
                PotatoSlot.HomeManual032,
                PotatoSlot.HomeManual041,
                PotatoSlot.HomeManual051,
            };
        }

        public static PotatoSlotItem Get(PotatoSlot slot) {
            // Unlisted slots, such as HomeManual011 or HomeManual013, return null instead of
            // throwing, unlike the group container's lookup by group.
            return Units.ContainsKey(slot) ? Units[slot] : null;
        }
    }
}
